/*
 * A scroll cell that clones a slot sample under the list parent and, while active, wraps the clone
 * in a CommonItem. The CommonItem is created in Active and released in Deactive and Uninit.
 * SetItem and SetSelectHandler therefore have no effect on an inactive cell.
 */
using UnityEngine;

public class BlacksmithItemListCell : VerticalScrollCell {
    CommonItem commonItem;
    GameObject go;
    GameObject _parentGo;
	
	
	#region IVerticalScrollCell
		public void Init(GameObject sampleGo, GameObject parentGo)
        {
            _parentGo = parentGo;
			go = Util.AddChild(parentGo, sampleGo);
            // Index must be set before Init, because it names the slot object.
            go.name = string.Format("ItemSlot_{0}", Index);
			go.SetActive(true);
			
            // Cell size and spacing used by the vertical scroll layout.
            width = 100;
            height = 100;
            Gap = new Vector3(10, 10, 0);
		}
		
        public override void Uninit()
        {
            base.Uninit();
            
            if(commonItem != null) {
				commonItem.Uninit();
            }
            commonItem = null;
            
            GameObject.Destroy(go);
            go = null;
        }
        
        public override void Active()
        {
            // A new CommonItem is linked to the slot on every activation; Deactive releases the
            // old one.
            CommonItem.CreatedLinkItem(go, out commonItem);
            //Add Drag ScrollVeiw
			commonItem.AddDragScrollView(_parentGo.transform.parent.GetComponent<UIScrollView>());
            
            base.Active();
            commonItem.Active();
        }
        
        public override void Deactive()
        {
            base.Deactive();
            
            if(commonItem != null) {
                commonItem.Deactive();
                commonItem.Uninit();
            }
            commonItem = null;
        }
        
        public override GameObject GetGameObject() { return go; }
    #endregion
    
    
    public void SetItem(ItemData.Item itemData = null, bool active_equipLabel=true, int heroLevel = 0)
    {
        if(commonItem != null) {
            commonItem.SetItem(itemData, active_equipLabel, heroLevel);
        }
    }

    public void SetSelectHandler(CommonItem.OnSelectEventHandler OnItemSelect)
    {
        if(commonItem != null) {
            commonItem._onSelectEventHandler = OnItemSelect;
            
        }
    }

}
