/*
 * Loads one scene of a map's cinema XML and runs its child elements as commands, one per Update.
 * Play resets the command index. Update holds back while a bubble speaks, a full-screen movie is
 * active or a wait has not run out. Unless played from the tool, the start and the end are
 * reported as client steps.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using System.Globalization;

/// <summary>
/// Plays a story scene of a map from Cinema/cinema_{mapId}: its commands run in order, each waiting
/// for the one before (speech bubbles, pauses, bgm, full-screen movies).
/// </summary>
public class CinemaPlayer
{
	public CinemaBubbleMgr _bubbleMgr;

	int _mapId;
	bool _isTool;
	XmlNodeList _cmdNodeList;
	int _cmdIdx;
	float _waitEndTime;
	bool _isPlaying;

	public void Init()
	{
		_bubbleMgr = new CinemaBubbleMgr();
		_bubbleMgr.Init();
	}

	/// <summary>
	/// The cinema tool (isTool) plays without reporting the story step to the server.
	/// </summary>
	public void Play(int mapId, int sceneNo, bool isTool)
	{
		TextAsset textAsset = ResourcesBundle.Load(string.Format("Cinema/cinema_{0}", mapId), typeof(TextAsset)) as TextAsset;
		XmlDocument cinemaDoc = new XmlDocument();
		cinemaDoc.LoadXml(textAsset.text);
		// The scene is picked by its no attribute; a missing scene fails the assert.
		XmlNode sceneNode = cinemaDoc.DocumentElement.SelectSingleNode(string.Format("./scene[@no='{0}']", sceneNo));
		Util.Assert(sceneNode != null, string.Format("cinema {0} scene {1}", mapId, sceneNo));

		_mapId = mapId;
		_isTool = isTool;
		_cmdNodeList = sceneNode.SelectNodes("./*");
		_cmdIdx = 0;
		_waitEndTime = 0f;
		_isPlaying = true;
		if (!_isTool)
		{
			Protocol.ClientStepReport.ReportClientStep(string.Format("CinemaPlayer Start MapId:{0}", _mapId));
		}
	}

	public bool IsPlaying()
	{
		return _isPlaying;
	}

	public void Update()
	{
		if (!_isPlaying || _bubbleMgr.IsSpeaking() || Pj1._fullCinemaMgr.IsActive() || Time.time < _waitEndTime)
		{
			return;
		}
		// The end is reached on the first free Update after the last command, so a final wait or
		// speech still finishes first.
		if (_cmdIdx >= _cmdNodeList.Count)
		{
			_isPlaying = false;
			if (!_isTool)
			{
				Protocol.ClientStepReport.ReportClientStep(string.Format("CinemaPlayer End MapId:{0}", _mapId));
			}
			return;
		}

		// The index moves past the command before it runs, so no command is run twice.
		XmlNode cmdNode = _cmdNodeList[_cmdIdx++];
		switch (cmdNode.Name)
		{
			case "speech":
				{
					List<string> lineList = new List<string>();
					foreach (XmlNode lineNode in cmdNode.SelectNodes("./line"))
					{
						lineList.Add(lineNode.InnerText);
					}
					Pj1._gameMgr.StartCoroutine(Pj1._gameMgr.StartCinemaBubbleSpeech(lineList));
				}
				break;
			case "wait":
				// sec is read with the invariant culture, so sec="1.5" holds the next command 1.5
				// seconds whatever the device locale.
				_waitEndTime = Time.time + System.Convert.ToSingle(cmdNode.Attributes["sec"].Value, CultureInfo.InvariantCulture);
				break;
			case "bgm":
				Pj1._soundMgr.AddBgm(cmdNode.Attributes["name"].Value);
				break;
			case "movie":
				Pj1._fullCinemaMgr.Start(cmdNode.Attributes["name"].Value);
				break;
			default:
				// An unknown element fails the assert, and the index has already moved past it.
				Util.Assert(false, cmdNode.Name);
				break;
		}
	}
}
