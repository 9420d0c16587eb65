using System.Xml;
using UnityEngine;

/// <summary>
/// The client's XML resources, TextAssets under Resources/Xml/: the client data (episodes) and the
/// hero action viewer data (action effects and sounds). The getters give the root elements.
/// </summary>
public class XmlRes
{
	private static XmlDocument _clientDataDoc = null;
	private static XmlDocument _heroActionViewerDoc = null;

	public static void Init()
	{
		_clientDataDoc = LoadDoc("Xml/ClientData");
		ReloadHeroActionViewerDoc();
	}

	public static void ReloadHeroActionViewerDoc()
	{
		_heroActionViewerDoc = LoadDoc("Xml/HeroActionViewer");
	}

	public static XmlNode GetClientDataResNode()
	{
		return _clientDataDoc.DocumentElement;
	}

	public static XmlNode GetHeroActionViewerResNode()
	{
		return _heroActionViewerDoc.DocumentElement;
	}

	private static XmlDocument LoadDoc(string path)
	{
		XmlDocument doc = new XmlDocument();
		doc.LoadXml((ResourcesBundle.Load(path, typeof(TextAsset)) as TextAsset).text);
		return doc;
	}
}
