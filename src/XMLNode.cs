using System;
using System.Collections.Generic;

/// <summary>
/// One element of a parsed XML document: its tag, attributes (by name and in document order),
/// child elements and inner text.
/// </summary>
[Serializable]
public class XMLNode {

	public string tag;
	public Dictionary<string, string> attributes;
	public string[] attributeNames;
	public XMLNode[] children;
	public string text;

	public XMLNode() {
		tag = string.Empty;
		attributes = new Dictionary<string, string>();
		attributeNames = new string[0];
		children = new XMLNode[0];
		text = string.Empty;
	}

	public virtual bool HasAttribute(string name) {
		return attributes.ContainsKey(name);
	}
}
