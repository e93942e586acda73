using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// Reads XML text into XMLNode trees.
/// </summary>
[Serializable]
[AddComponentMenu("Teltatix Assets NG/Service/Utils/XML")]
public class kXML : MonoBehaviour {

	/// <summary>
	/// The document element of the text as an XMLNode; null if the text is not well-formed XML.
	/// </summary>
	public static XMLNode Parse(string text) {
		if (string.IsNullOrEmpty(text)) return null;
		XmlDocument document = new XmlDocument();
		try {
			document.LoadXml(text);
		} catch (XmlException) {
			return null;
		}
		return ToNode(document.DocumentElement);
	}

	private static XMLNode ToNode(XmlElement element) {
		XMLNode node = new XMLNode();
		node.attributeNames = new string[element.Attributes.Count];
		for (int i = 0; i < element.Attributes.Count; i++) {
			node.attributeNames[i] = element.Attributes[i].Name;
			node.attributes[element.Attributes[i].Name] = element.Attributes[i].Value;
		}
		List<XMLNode> children = new List<XMLNode>();
		foreach (XmlNode child in element.ChildNodes) {
			if (child is XmlElement) children.Add(ToNode((XmlElement)child));
		}
		node.children = children.ToArray();
		return node;
	}
}
