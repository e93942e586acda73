/*
 * Parse walks the block regex across the HTML. Text between matches, and after the last match,
 * goes through AddText, which turns br tags into newlines and adds a paragraph block when anything
 * is left after trimming. Each match becomes an image, heading, caption or paragraph block, in the
 * order of the source.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// Splits simple HTML into content blocks: headings (h1-h6), paragraphs, images with their caption;
/// text outside any tag becomes a paragraph. Inline tags (b, i) stay in the text.
/// </summary>
[Serializable]
[AddComponentMenu("Teltatix Assets NG/Service/Utils/HTML")]
public class kHTML : kAsset {
	/// <summary>
	/// Group 1 is the block tag name and group 2 its inner text. The lazy .*? stops at the first
	/// closing tag with the same name. Group 3 holds the attributes of an img tag. Singleline lets
	/// the inner text run across newlines.
	/// </summary>
	private static Regex blockPattern = new Regex(@"<(h[1-6]|p|caption)[^>]*>(.*?)</\1>|<img\s+([^>]*?)/?>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
	private static Regex attributePattern = new Regex(@"(\w+)\s*=\s*""([^""]*)""");

	public virtual HTMLBlock[] Parse(string html) {
		List<HTMLBlock> blocks = new List<HTMLBlock>();
		// Null or empty input gives an empty array, never null.
		if (kUtils.StringEmpty(html)) return blocks.ToArray();
		int position = 0;
		foreach (Match match in blockPattern.Matches(html)) {
			// This is the text between the previous match and this one; position marks where the
			// last match ended.
			AddText(blocks, html.Substring(position, match.Index - position));
			position = match.Index + match.Length;
			string tag = match.Groups[1].Value.ToLower();
			// An img match leaves group 1 empty, which is how images are told apart from the tag
			// branches.
			if (match.Groups[3].Success && tag == string.Empty) {
				HTMLImage image = new HTMLImage();
				foreach (Match attribute in attributePattern.Matches(match.Groups[3].Value)) {
					string name = attribute.Groups[1].Value.ToLower();
					if (name == "src") image.src = attribute.Groups[2].Value;
					else if (name == "width") int.TryParse(attribute.Groups[2].Value, out image.width);
					else if (name == "height") int.TryParse(attribute.Groups[2].Value, out image.height);
				}
				blocks.Add(image);
			} else if (tag == "p") {
				AddText(blocks, match.Groups[2].Value);
			} else if (tag == "caption") {
				HTMLImageCaption caption = new HTMLImageCaption();
				caption.text = match.Groups[2].Value.Trim();
				blocks.Add(caption);
			} else {
				HTMLHeading heading = new HTMLHeading();
				// For example, "h3" gives tag[1] = '3', and '3' - '0' = 3.
				heading.level = tag[1] - '0';
				heading.text = match.Groups[2].Value.Trim();
				blocks.Add(heading);
			}
		}
		AddText(blocks, html.Substring(position));
		return blocks.ToArray();
	}

	private void AddText(List<HTMLBlock> blocks, string text) {
		// Only these exact lowercase forms are replaced. Trim removes the whitespace left between
		// blocks, so text that is only whitespace adds no block.
		text = text.Replace("<br>", "\n").Replace("<br/>", "\n").Trim();
		if (text.Length == 0) return;
		HTMLText block = new HTMLText();
		block.text = text;
		block.type = HTMLTextType.Paragraph;
		blocks.Add(block);
	}
}
