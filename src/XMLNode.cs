using System;
using System.Collections.Generic;

/// <summary>
/// One element of a parsed XML document: its attributes (by name and in document order) and child
/// elements.
/// </summary>
[Serializable]
public class XMLNode {

	public Dictionary<string, string> attributes;
	public string[] attributeNames;
	public XMLNode[] children;

	public XMLNode() {
		attributes = new Dictionary<string, string>();
		attributeNames = new string[0];
		children = new XMLNode[0];
	}

	public virtual bool HasAttribute(string name) {
		return attributes.ContainsKey(name);
	}
}
