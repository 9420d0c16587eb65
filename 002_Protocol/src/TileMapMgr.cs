/*
 * Builds and keeps the scene objects for one tile map. CreateMapObject loads map data by ID into
 * _tileMap through MapXMLLoader. It then creates the node objects and each tile's position, then
 * the Deco hierarchy, and finally instantiates every tile layer. The Process methods share
 * _tileMap, _tileScale and the Deco, TileGo, TileObject and TileUpper parents, and they store each
 * created object back into its TileData. CreateBackGround should follow CreateMapObject, because
 * it reads the render queue captured there and parents rain under Deco; UpdateCullingTile then
 * refreshes the backgrounds whenever the map camera moves.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class TileMapMgr
{
    /// <summary>
    /// Loaded map data plus every instance created from it; all Process methods read and write its
    /// TileData entries, and Clear empties it.
    /// </summary>
    public TileMap _tileMap = new TileMap();
    private MapXMLLoader _loader = new MapXMLLoader();
    /// <summary>
    /// Scale applied to the Nodes, Paths and Deco roots, so tile positions stored in unscaled units
    /// appear at 0.175 of their size.
    /// </summary>
    public float _tileScale = 0.175f;
    private float _tileSize = 1.0f;
    /// <summary>
    /// Root of the tile layers and of the rain object; it stays null until CreateMapObject runs, so
    /// RebuildTileMap and rain setup need that call first.
    /// </summary>
    public GameObject _cullDecoGo = null;
    private GameObject _tileGo = null;
    private GameObject _tileObjectGo = null;
    private GameObject _tileUpperGo = null;
    private MapBackGround _backGroundControl1 = null;
    private MapBackGround _backGroundControl2 = null;
    private MapBackGround _backGroundControl3 = null;
    private float _cullOffsetSize = 2.5f;
    /// <summary>
    /// Camera position at the last background refresh; because it starts at zero, a camera sitting
    /// at the origin triggers no refresh until it moves.
    /// </summary>
    private Vector3 _oldPos = Vector3.zero;
    private bool _firstUpdate = false;
    /// <summary>
    /// -1 means not yet known; it is taken from the first tile sprite's shared material and then
    /// given to the backgrounds and the rain.
    /// </summary>
    private int _renderQueue = -1;
    public TileMapMgr()
	{

	}

    public void SetCullOffsetSize(float size)
    {
        _cullOffsetSize = size;
    }

    /// <summary>
    /// Shows or hides each background that CreateBackGround made, together with its UV animation
    /// plane; each instance is expected to carry a MapBackGround component.
    /// </summary>
    public void SetVisibleBackGround(bool visible)
    {
        if (_tileMap._backGroundInstance1 != null)
        {
            _tileMap._backGroundInstance1.gameObject.SetActive(visible);
            MapBackGround mapbg = _tileMap._backGroundInstance1.GetComponent<MapBackGround>();
            if (mapbg._uvAnimationPlane != null)
                mapbg._uvAnimationPlane.SetActive(visible);
        }
        if (_tileMap._backGroundInstance2 != null)
        {
            _tileMap._backGroundInstance2.gameObject.SetActive(visible);
            MapBackGround mapbg = _tileMap._backGroundInstance2.GetComponent<MapBackGround>();
            if (mapbg._uvAnimationPlane != null)
                mapbg._uvAnimationPlane.SetActive(visible);
        }
        if (_tileMap._backGroundInstance3 != null)
        {
            _tileMap._backGroundInstance3.gameObject.SetActive(visible);
            MapBackGround mapbg = _tileMap._backGroundInstance3.GetComponent<MapBackGround>();
            if (mapbg._uvAnimationPlane != null)
                mapbg._uvAnimationPlane.SetActive(visible);
        }
    }

    /// <summary>
    /// Order matters here: nodes must exist before the tile layers, because event and Spine tile
    /// objects link to the tile's node instances, and _tilePosition is filled by ProcessCreateNode
    /// before ProcessMapData reads it.
    /// </summary>
    public GameObject CreateMapObject(string strID)
    {
        _loader.MapBinaryLoad(strID, _tileMap, true);

        _tileMap._tileSize = _tileSize;
        // With the default _tileSize of 1 this gives an X offset of 0.5, while the Y offset from
        // the loaded data is only rescaled.
        _tileMap._tileOffsetX = _tileSize * 0.5f;
        _tileMap._tileOffsetY *= _tileSize;

        GameObject mapGo = new GameObject(strID);

        // 노드, 패스 
        ProcessCreateNode(mapGo.transform);
        // go
        ProcessDecoGo(mapGo.transform);       
        // 타일 오브젝트, 
        ProcessMapData(Vector3.zero);

        return mapGo;
    }

    /// <summary>
    /// Instantiates up to three background prefabs. Their depths are 10, 11 and 12, and a forward
    /// flag multiplies a depth by -10, so forward background 1 gets -100. Each background shares
    /// the tile render queue and is bounded by the map's maximum tile X and Y.
    /// </summary>
    public void CreateBackGround()
    {
        // 지정 백그라운드 1
        if (_tileMap._backGroundTexPrefab1 != null)
        {
            _tileMap._backGroundInstance1 = Util.CreateGameObject(_tileMap._backGroundTexPrefab1.gameObject).transform;
            MapBackGround mapbg = _tileMap._backGroundInstance1.GetComponent<MapBackGround>();
            int backgroundTexDepth1 = 10;
            if (_tileMap._backGroundForward1)
                backgroundTexDepth1 *= -10;
            mapbg.SetDepth(backgroundTexDepth1);
            mapbg.SetRenderQueue(_renderQueue);
            mapbg._maxMovePos = new Vector3(_tileMap._maxTileX, _tileMap._maxTileY);
            mapbg.Init(Pj1._dungeon._mapCamController.GetCam());
            _backGroundControl1 = mapbg;
        }
        // 지정 백그라운드 2
        if (_tileMap._backGroundTexPrefab2 != null)
        {
            _tileMap._backGroundInstance2 = Util.CreateGameObject(_tileMap._backGroundTexPrefab2.gameObject).transform;
            MapBackGround mapbg = _tileMap._backGroundInstance2.GetComponent<MapBackGround>();
            int backgroundTexDepth2 = 11;
            if (_tileMap._backGroundForward2)
                backgroundTexDepth2 *= -10;
            mapbg.SetDepth(backgroundTexDepth2);
            mapbg.SetRenderQueue(_renderQueue);
            mapbg._maxMovePos = new Vector3(_tileMap._maxTileX, _tileMap._maxTileY);
            mapbg.Init(Pj1._dungeon._mapCamController.GetCam());
            _backGroundControl2 = mapbg;
        }
        // 지정 백그라운드 3
        if (_tileMap._backGroundTexPrefab3 != null)
        {
            _tileMap._backGroundInstance3 = Util.CreateGameObject(_tileMap._backGroundTexPrefab3.gameObject).transform;
            MapBackGround mapbg = _tileMap._backGroundInstance3.GetComponent<MapBackGround>();
            int backgroundTexDepth3 = 12;
            if (_tileMap._backGroundForward3)
                backgroundTexDepth3 *= -10;
            mapbg.SetDepth(backgroundTexDepth3);
            mapbg.SetRenderQueue(_renderQueue);
            mapbg._maxMovePos = new Vector3(_tileMap._maxTileX, _tileMap._maxTileY);
            mapbg.Init(Pj1._dungeon._mapCamController.GetCam());
            _backGroundControl3 = mapbg;
        }
        // Assigning a parent keeps the world transform, so the local position and scale are saved
        // first and restored afterwards to keep the rain's prefab placement relative to Deco.
        if (_tileMap._rain)
        {
            _tileMap.SetRain(true, false);

            Vector3 Pos = _tileMap._rainObject.transform.localPosition;
            Vector3 Scale = _tileMap._rainObject.transform.localScale;
            _tileMap._rainObject.transform.parent = _cullDecoGo.transform;
            _tileMap._rainObject.renderer.sharedMaterial.renderQueue = _renderQueue;
            _tileMap._rainObject.transform.localPosition = Pos;
            _tileMap._rainObject.transform.localScale = Scale;
        }
    }

    /// <summary>
    /// Recreates only tiles whose _tileInstance is null, with Deco at scale 1 while placing them,
    /// and puts an "Empty" object where the index is -1 or there is no tile set.
    /// </summary>
    public void RebuildTileMap()
    {
       _cullDecoGo.transform.localScale = new Vector3(1, 1, 1);

       for (int i = 0; i < _tileMap._tileData.Count; i++)
       {
           TileData tdata = _tileMap._tileData[i];
           if (tdata._tileInstance == null)
           {
               // 타일 
               Transform objectInstance = null;
               GameObject newGo = null;
               if (tdata._tileindex == -1 || _tileMap._tileSet == null)
               {
                   newGo = new GameObject("Empty");                 
               }
               else
               {
                  newGo = Util.CreateGameObject(_tileMap._tileSet);                 
               }

               objectInstance = newGo.transform;
               objectInstance.parent = _tileGo.transform;
               objectInstance.position = tdata._tilePosition;
               tk2dSprite sp = objectInstance.gameObject.GetComponent<tk2dSprite>();
               // 스프라이트설정

               Vector3 rootScale = Vector3.zero;
               if (tdata._tileReverse == true)
               {
                   rootScale = new Vector3(-2, 2, 2);
               }
               else
               {
                   rootScale = new Vector3(2, 2, 2);
               }

               if (sp != null)
               {
                   sp.scale = rootScale;
                   sp.SetSprite(tdata._tileindex);
                   sp.color = _tileMap._tileVertexColor;
               }

               tdata._tileInstance = objectInstance;

               // Every layer of this tile is rebuilt as well, so calling this after ProcessMapData
               // duplicates the layer objects of any tile that still lacked an instance.
               ProcessTileTkObjectData(i, tdata, rootScale);
               ProcessUpperTkObjectData(i, tdata, rootScale);
               ProcessTileObjectData(i, tdata, rootScale);
               ProcessUpperObjectData(i, tdata, rootScale);
               ProcessSubTileData(i, tdata, rootScale);
           }
       }
        // 아이콘 확대
       _cullDecoGo.transform.localScale = new Vector3(_tileScale, _tileScale, 1);
        // 타일고 Sub Data 삭제
       _tileGo.AddComponent<MeshCombineChildren>();
       // Only the base tile and sub-tile objects are destroyed here; tk objects, upper objects and
       // prefab objects stay. _tileInstance is reset to null, so a later call rebuilds every tile
       // again.
       for (int i = 0; i < _tileMap._tileData.Count; i++)
       {
           TileData data = _tileMap._tileData[i];
           if (data._tileInstance != null)
           {
               foreach (KeyValuePair<int, Transform> kvp in data._tileSubInstances)
               {
                   GameObject.Destroy(kvp.Value.gameObject);
               }
               GameObject.Destroy(data._tileInstance.gameObject);
               data._tileInstance = null;
           }
       }
    }

    public void Clear()
    {
        _tileMap.Clear();
    }

    /// <summary>
    /// Creates each tile's node objects under "Nodes" and stores its game position in
    /// _tilePosition; "Paths" receives only its parent and scale here.
    /// </summary>
    private void ProcessCreateNode(Transform parent)
    {
        GameObject nodeGo = new GameObject("Nodes");
        GameObject pathGo = new GameObject("Paths");

        nodeGo.transform.parent = parent;
        pathGo.transform.parent = parent;

        for (int i = 0; i < _tileMap._tileData.Count; i++)
        {
            TileData data = _tileMap._tileData[i];

            ProcessNodeData(i, nodeGo.transform, data);
            // ProcessNodeData places nodes with GetGamePosition directly, so assigning
            // _tilePosition after it is harmless.
            data._tilePosition = _tileMap.GetGamePosition(i);
        }

        nodeGo.transform.localScale = new Vector3(_tileScale, _tileScale, 1.0f);
        pathGo.transform.localScale = new Vector3(_tileScale, _tileScale, 1.0f);
    }

    /// <summary>
    /// Deco starts at _tileScale, and its three children are reset to identity so that they inherit
    /// only Deco's scale.
    /// </summary>
    private void ProcessDecoGo(Transform parent)
    {
        _cullDecoGo = new GameObject("Deco");
        _cullDecoGo.transform.parent = parent;
        _cullDecoGo.transform.localScale = new Vector3(_tileScale, _tileScale, 1.0f);

        _tileGo = new GameObject("TileGo");
        AttachDecoChild(_tileGo);

        _tileObjectGo = new GameObject("TileObject");
        AttachDecoChild(_tileObjectGo);

        _tileUpperGo = new GameObject("TileUpper");
        AttachDecoChild(_tileUpperGo);
    }

    private void AttachDecoChild(GameObject child)
    {
        child.transform.parent = _cullDecoGo.transform;
        child.transform.localPosition = Vector3.zero;
        child.transform.localRotation = Quaternion.Euler(Vector3.zero);
        child.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// Root and Deco are set to scale 1 while objects are placed, so the world positions assigned
    /// below are not shrunk. The final rescale then shrinks the whole layer, for example a tile
    /// placed at x 10 shows at 1.75 from Deco's origin.
    /// </summary>
    private void ProcessMapData(Vector3 pos)
    {
        Transform RootTranform = Util.GetRoot().transform;
        Vector3 RootOld = RootTranform.localScale;
        RootTranform.localScale = new Vector3(1, 1, 1);
        _cullDecoGo.transform.localScale = new Vector3(1, 1, 1);      

        Vector3 basePos = new Vector3(pos.x, pos.y, 0.0f);

        for (int i = 0; i < _tileMap._tileData.Count; i++)
        {
            TileData data = _tileMap._tileData[i];
            Vector3 pixelPos = new Vector3(data._tilePosition.x, data._tilePosition.y, 0.0f);
            float distance = Vector3.Distance(basePos, pixelPos * _tileScale);

            if (data._tileInstance == null)
            {
                // 타일
                Transform objectInstance = null;
                GameObject newGo = null;
                // A tile with index -1, or a map without a tile set, gets no object, so its
                // _tileInstance stays null while its other layers are still processed.
                if (data._tileindex != -1 && _tileMap._tileSet != null)
                {
                    newGo = Util.CreateGameObject(_tileMap._tileSet);
                    newGo.name = _tileMap._tileSet.name + data._tileindex;
                    newGo.isStatic = true;
                    objectInstance = newGo.transform;
                    objectInstance.parent = _tileGo.transform;
                    objectInstance.position = data._tilePosition;
                }
                // 스케일
                Vector3 rootScale = Vector3.zero;
                // A reversed tile is mirrored by a negative X scale, giving (-2, 2, 2) instead of
                // (2, 2, 2); the other layers build their own flips from this value.
                if (data._tileReverse == true)
                    rootScale = new Vector3(-2, 2, 2);
                else rootScale = new Vector3(2, 2, 2);

                if (objectInstance != null)
                {
                    tk2dSprite sp = objectInstance.gameObject.GetComponent<tk2dSprite>();
                    // 스프라이트설정          
                    if (sp != null && sp.Collection != null)
                    {
                        sp.scale = rootScale;
                        sp.SetSprite(data._tileindex);
                        sp.color = _tileMap._tileVertexColor;

                        // Only the first sprite that is set up fixes _renderQueue; later tiles are
                        // assumed to share that material's queue.
                        if (_renderQueue == -1)
                        {
                            _renderQueue = newGo.renderer.sharedMaterial.renderQueue;
                        }
                    }
                }
                data._tileInstance = objectInstance;

                ProcessTileTkObjectData(i, data, rootScale);
                ProcessUpperTkObjectData(i, data, rootScale);
                ProcessTileObjectData(i, data, rootScale);
                ProcessUpperObjectData(i, data, rootScale);
                ProcessSubTileData(i, data, rootScale);
            }
        }
        _cullDecoGo.transform.localScale = new Vector3(_tileScale, _tileScale, 1);
        RootTranform.localScale = RootOld;
    }

    /// <summary>
    /// Each sub-tile key k is placed at GetGamePosition(index, k + 1, 6), so keys are zero-based
    /// slots; every layer method passes its own third argument.
    /// </summary>
    private void ProcessSubTileData(int index, TileData data, Vector3 rootScale)
    {
        if (_tileMap._tileSet == null)
            return;

        foreach (KeyValuePair<int, int> kvp in data._tileSubIndex)
        {
            GameObject newGo = Util.CreateGameObject(_tileMap._tileSet);
            // The name is the tile set name followed by the sprite index, so a set named T with
            // sprite 12 gives "T12".
            newGo.name = _tileMap._tileSet.name + data._tileSubIndex[kvp.Key];
            newGo.isStatic = true;
            Transform objectInstance = newGo.transform;
            objectInstance.parent = _tileGo.transform;
            objectInstance.position = _tileMap.GetGamePosition(index, kvp.Key + 1, 6);
            tk2dSprite sp = objectInstance.gameObject.GetComponent<tk2dSprite>();

            if (sp != null && sp.Collection != null)
            {
                sp.SetSprite(data._tileSubIndex[kvp.Key]);
                sp.color = _tileMap._tileVertexColor;

                // The per-sub flag negates the tile's X scale again, so a reversed sub-tile on a
                // reversed tile ends up unmirrored at +2.
                if (data._tileSubReverses[kvp.Key] == true)
                    sp.scale = new Vector3(-rootScale.x, rootScale.y, rootScale.z);
                else sp.scale = rootScale;
            }
            data._tileSubInstances[kvp.Key] = objectInstance;
        }
    }

    /// <summary>
    /// Places the tile's tk2d sprite objects under TileObject, tinted with the tk-object color, and
    /// lets each sprite mark the tile's nodes as event nodes through its sprite name.
    /// </summary>
    private void ProcessTileTkObjectData(int index, TileData data, Vector3 rootScale)
    {
        if (_tileMap._tileSet == null)
            return;

        foreach (KeyValuePair<int, int> kvp in data._tileTkObjIndex)
        {
            GameObject newGo = Util.CreateGameObject(_tileMap._tileSet);
            newGo.name = _tileMap._tileSet.name + data._tileTkObjIndex[kvp.Key];
            newGo.isStatic = true;
            Transform objectInstance = newGo.transform;
            objectInstance.parent = _tileObjectGo.transform;
            objectInstance.position = _tileMap.GetGamePosition(index, kvp.Key + 1, 1);
            tk2dSprite sp = objectInstance.gameObject.GetComponent<tk2dSprite>();

            if (sp != null && sp.Collection != null)
            {
                sp.SetSprite(data._tileTkObjIndex[kvp.Key]);
                sp.color = _tileMap._tileTkObjVertexColor;

                if (data._tileTkObjReverse[kvp.Key] == true)
                    sp.scale = new Vector3(-rootScale.x, rootScale.y, rootScale.z);
                else sp.scale = rootScale;

                // This uses the sprite name after SetSprite, and the tile's nodes must already
                // exist, which ProcessCreateNode guarantees.
                CreateEventNode(sp.CurrentSprite.name, data, objectInstance);
            }
            data._tileTkObjInstances[kvp.Key] = objectInstance;
        }
    }

    /// <summary>
    /// Upper sprites ignore per-object reverse flags and use only the tile's rootScale, but they
    /// are rotated by their stored angle.
    /// </summary>
    private void ProcessUpperTkObjectData(int index, TileData data, Vector3 rootScale)
    {
        if (_tileMap._tileSet == null)
            return;

        foreach (KeyValuePair<int, int> kvp in data._upperTkObjIndex)
        {
            GameObject newGo = Util.CreateGameObject(_tileMap._tileSet);
            newGo.name = _tileMap._tileSet.name + data._upperTkObjIndex[kvp.Key];
            newGo.isStatic = true;
            Transform objectInstance = newGo.transform;
            objectInstance.parent = _tileUpperGo.transform;
            objectInstance.position = _tileMap.GetGamePosition(index, kvp.Key + 1, 2);

            Quaternion rotate;
            rotate = new Quaternion();
            // The stored angle is negated about Z, so a stored 90 becomes -90.
            rotate.eulerAngles = new Vector3(0, 0, -data._upperTkObjRotates[kvp.Key]);
            objectInstance.rotation = rotate;

            tk2dSprite sp = objectInstance.gameObject.GetComponent<tk2dSprite>();

            if (sp != null && sp.Collection != null)
            {
                sp.SetSprite(data._upperTkObjIndex[kvp.Key]);
                sp.color = _tileMap._upperTkObjVertexColor;
                sp.scale = rootScale;
            }
            data._upperTkObjInstances[kvp.Key] = objectInstance;
        }
    }


    /// <summary>
    /// Instantiates the tile's prefab objects under TileObject, skipping null slots. The prefab's
    /// own X scale is flipped when reversed, and the color and slider values are written to
    /// renderer.material, which in Unity gives each object its own material copy.
    /// </summary>
    private void ProcessTileObjectData(int index, TileData data, Vector3 rootScale)
    {
        foreach (KeyValuePair<int, Transform> kvp in data._tileObjPrefabs)
        {
            if (kvp.Value == null)
                continue;
            Util.Print(kvp.Value.name);
            Transform objectInstance = Util.CreateGameObject(kvp.Value.gameObject).transform;
            SpineFeedBack.SetSpineFeedBack(objectInstance.gameObject);

            objectInstance.parent = _tileObjectGo.transform;
            objectInstance.position = _tileMap.GetGamePosition(index, kvp.Key + 1, 3);

            if (data._tileObjReverse[kvp.Key] == true)
            {
                objectInstance.localScale = new Vector3(-objectInstance.localScale.x, objectInstance.localScale.y, objectInstance.localScale.z);
            }

            if (objectInstance.gameObject != null && objectInstance.gameObject.renderer != null)
            {
                objectInstance.gameObject.renderer.material.SetColor("_Color", _tileMap._tileObjPixelColor);
                objectInstance.gameObject.renderer.material.SetFloat("_ColorSlider", _tileMap._tileObjColorRate);
            }
            data._tileObjInstances[kvp.Key] = objectInstance;

            CreateSpineAnimComponent(data, objectInstance);
        }
    }

    /// <summary>
    /// Unlike the tile objects, upper prefab objects have their scale replaced by rootScale, and
    /// they are expected to have a renderer.
    /// </summary>
    private void ProcessUpperObjectData(int index, TileData data, Vector3 rootScale)
    {
        foreach (KeyValuePair<int, Transform> kvp in data._upperObjPrefabs)
        {
            if (kvp.Value == null)
                continue;

            Transform objectInstance = Util.CreateGameObject(kvp.Value).transform;
            SpineFeedBack.SetSpineFeedBack(objectInstance.gameObject);

            objectInstance.parent = _tileUpperGo.transform;
            objectInstance.position = _tileMap.GetGamePosition(index, kvp.Key + 1, 4);

            Quaternion rotate;
            rotate = new Quaternion();
            rotate.eulerAngles = new Vector3(0, 0, -data._upperObjRotates[kvp.Key]);
            objectInstance.rotation = rotate;

            objectInstance.localScale = rootScale;
            objectInstance.renderer.material.SetColor("_Color", _tileMap._upperObjPixelColor);
            objectInstance.renderer.material.SetFloat("_ColorSlider", _tileMap._upperObjColorRate);

            data._upperObjInstances[kvp.Key] = objectInstance;
            CreateSpineAnimComponent(data, objectInstance);
        }
    }

    /// <summary>
    /// Node objects are named "node_&lt;X&gt;_&lt;Y text&gt;"; CreateEventNode later parses the
    /// text between "node_" and the last underscore as an integer path id, so the X index must stay
    /// a plain integer.
    /// </summary>
    private void ProcessNodeData(int index, Transform parent, TileData data)
    {
        if (data._nodeIndexXs.Count == 0)
            return;

        foreach (KeyValuePair<int, int> kvp in data._nodeIndexXs)
        {
            // Node
            GameObject objectInstance = new GameObject(string.Format("node_{0}_{1}",
               data._nodeIndexXs[kvp.Key],
               Util.GetTwoFiguresNoStr(data._nodeIndexYs[kvp.Key].ToString())));

            objectInstance.transform.parent = parent;
            objectInstance.transform.localPosition = _tileMap.GetGamePosition(index, kvp.Key + 1, 5);
            data._nodeInstances[kvp.Key] = objectInstance.transform;
            // 추가 컴포넌트 
            NodeControlComponent nodecom = objectInstance.AddComponent<NodeControlComponent>();
            // Back-reference from the node to the tile that owns it.
            nodecom._tileData = data; // 노드가 포함된 타일 데이타
        }
    }

    /// <summary>
    /// Turns a tk object's sprite name into an event name plus a normal/light sprite pair and
    /// assigns them to every node of the tile. Names matching neither prefix leave eventName as
    /// "Empty", and then nothing changes.
    /// </summary>
    private void CreateEventNode(string tkname, TileData data, Transform linkTr)
    {
        string eventName = "Empty", node_nomal = string.Empty, node_light = string.Empty;
        
        // Example: "node_nomal_corner_abc" first matches "corner" and sets "Marker_smokeE", then
        // the "corner_" check overrides it, giving event "abc" with "node_nomal_corner_abc" and
        // "node_light_corner_abc".
        if (tkname.StartsWith("node_nomal_"))
        {
            string findname = tkname.Substring("node_nomal_".Length);
            if (findname.StartsWith("base"))
            {
                eventName = "Marker_smokeE";
                node_nomal = "node_nomal_base";
                node_light = "node_light_base";
            }
            else if (findname.StartsWith("corner"))
            {
                eventName = "Marker_smokeE";
                node_nomal = "node_nomal_corner";
                node_light = "node_light_corner";
            }

            if (findname.StartsWith("corner_"))
            {
                string followName = findname.Substring("corner_".Length);
                eventName = followName;
                node_nomal = "node_nomal_corner_" + eventName;
                node_light = "node_light_corner_" + eventName;
            }
            else if (findname.StartsWith("base_"))
            {
                string followName = findname.Substring("base_".Length);

                eventName = followName;
                node_nomal = "node_nomal_base_" + eventName;
                node_light = "node_light_base_" + eventName;
            }
        }

        // The light prefix yields the same pair as the normal one, so a node can later switch
        // between the two sprites whichever state was placed.
        if (tkname.StartsWith("node_light_"))
        {
            string findname = tkname.Substring("node_light_".Length);

            if (findname.StartsWith("base"))
            {
                eventName = "Marker_smokeE";
                node_nomal = "node_nomal_base";
                node_light = "node_light_base";
            }
            else if (findname.StartsWith("corner"))
            {
                eventName = "Marker_smokeE";
                node_nomal = "node_nomal_corner";
                node_light = "node_light_corner";
            }

            if (findname.StartsWith("corner_"))
            {
                string followName = findname.Substring("corner_".Length);
                eventName = followName;
                node_nomal = "node_nomal_corner_" + eventName;
                node_light = "node_light_corner_" + eventName;
            }
            else if (findname.StartsWith("base_"))
            {
                string followName = findname.Substring("base_".Length);

                eventName = followName;
                node_nomal = "node_nomal_base_" + eventName;
                node_light = "node_light_base_" + eventName;
            }
        }

        if (eventName != "Empty")
        {
            // Each node of the tile links to this tk object, so when a tile has several event
            // sprites, the last one processed wins.
            foreach (KeyValuePair<int, Transform> kvp in data._nodeInstances)
            {
                NodeNameComponent nodecomp = kvp.Value.gameObject.GetComponent<NodeNameComponent>();
                if (nodecomp == null)
                    nodecomp = kvp.Value.gameObject.AddComponent<NodeNameComponent>();

                linkTr.gameObject.isStatic = true;
                nodecomp.eventName = eventName;
                nodecomp.nodeNameNormal = node_nomal;
                nodecomp.nodeNameLight = node_light;
                nodecomp.linknodeTkObject = linkTr.gameObject;

                // Example: node "node_3_07" gives "3_07", the last underscore is at index 1, and
                // the path id is 3.
                string output = kvp.Value.gameObject.name.Substring("node_".Length);
                int last = output.LastIndexOf("_");
                string first = output.Substring(0, last);
                int pathid = System.Convert.ToInt32(first);
                // Path id 0 or the dungeon's current path shows the light sprite, and any other id
                // shows the normal sprite.
                if (pathid == 0 || pathid == Pj1._dungeon._curPathId)
                {

                    nodecomp.linknodeTkObject.GetComponent<tk2dSprite>().SetSprite(nodecomp.nodeNameLight);
                }
                else if (pathid != Pj1._dungeon._curPathId)
                {

                    nodecomp.linknodeTkObject.GetComponent<tk2dSprite>().SetSprite(nodecomp.nodeNameNormal);
                }
            }
        }
    }

    // 필요한 경우 일부 타공타일이 스파인 애니메이션 객체를 가질 수 있으니, 이를 연결해줌
    private void CreateSpineAnimComponent(TileData data, Transform objectInstance)
    {
        // Objects without SkeletonAnimation are ignored. Otherwise every node of the tile gets a
        // NodeSpineAnimComponent pointing at this animation, and a later Spine object on the same
        // tile overwrites it.
        SkeletonAnimation anim = objectInstance.GetComponent<SkeletonAnimation>();
        if (anim == null)
            return;

        foreach (Transform nodeTr in data._nodeInstances.Values)
        {
            NodeSpineAnimComponent nodecomp = nodeTr.GetComponent<NodeSpineAnimComponent>();
            if (nodecomp == null)
                nodecomp = nodeTr.gameObject.AddComponent<NodeSpineAnimComponent>();
            
            nodecomp.skeletonAnimation = anim;
        }
    }

    public void UpdateCullingTile()
    {
        // Backgrounds are refreshed only on frames where the camera moved, and the new position is
        // then stored for the next comparison.
        if (Pj1._dungeon._mapCamController.GetCamPos() != _oldPos)
        {
            if (_backGroundControl1 != null)
                _backGroundControl1.CurRenderUpdateFrame();
            if (_backGroundControl2 != null)
                _backGroundControl2.CurRenderUpdateFrame();
            if (_backGroundControl3 != null)
                _backGroundControl3.CurRenderUpdateFrame();

            _oldPos = Pj1._dungeon._mapCamController.GetCamPos();
        }
    }

}
