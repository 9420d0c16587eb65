using System.Collections.Generic;
using UnityEngine;
using System.Globalization;

/// <summary>
/// The subtitles of a full-screen movie from Caption/{movie name}: lines "startMs TAB endMs TAB text",
/// and an optional line "offset TAB x TAB y" that moves the caption label.
/// </summary>
public class FullCinemaCaption
{
	class Caption
	{
		public float _startMs;
		public float _endMs;
		public string _text;
	}

	List<Caption> _captionList = new List<Caption>();
	float _offsetX;
	float _offsetY;

	public void LoadCaption(string name)
	{
		TextAsset textAsset = ResourcesBundle.Load(string.Format("Caption/{0}", name), typeof(TextAsset)) as TextAsset;
		if (textAsset == null)
		{
			return;
		}
		foreach (string line in textAsset.text.Split('\n'))
		{
			string[] cols = line.TrimEnd('\r').Split('\t');
			if (cols.Length < 3)
			{
				continue;
			}
			if (cols[0] == "offset")
			{
				_offsetX = System.Convert.ToSingle(cols[1], CultureInfo.InvariantCulture);
				_offsetY = System.Convert.ToSingle(cols[2], CultureInfo.InvariantCulture);
				continue;
			}
			Caption caption = new Caption();
			caption._startMs = System.Convert.ToSingle(cols[0], CultureInfo.InvariantCulture);
			caption._endMs = System.Convert.ToSingle(cols[1], CultureInfo.InvariantCulture);
			caption._text = cols[2];
			_captionList.Add(caption);
		}
	}

	public void Clear()
	{
		_captionList.Clear();
	}

	/// <summary>
	/// The caption shown at the movie's seek position (in ms), empty between captions.
	/// </summary>
	public string GetDurationCaption(float seekPositionMs)
	{
		foreach (Caption caption in _captionList)
		{
			if (caption._startMs <= seekPositionMs && seekPositionMs < caption._endMs)
			{
				return caption._text;
			}
		}
		return string.Empty;
	}

	public float GetOffsetX()
	{
		return _offsetX;
	}

	public float GetOffsetY()
	{
		return _offsetY;
	}
}
