// Stands in for the Unity engine's GUILayoutUtility, and holds the GUILayout engine: a plain single pass in which
// each control is placed as it comes, stacked in the current vertical or horizontal group, sized by its options,
// the style's fixed size or style.CalcSize, stretched to the group's width where that width is known. A group
// remembers what its content took the time before (groups are counted in call order), so that FlexibleSpace
// can share out the room left where the group's size is known.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class GUILayoutUtility {
		/// A layout group: its rect in the GUI space it began in (width/height 0 while unknown) and a cursor.
		internal class Group {
			public bool vertical;
			public bool isRoot;
			public Rect rect;
			public float availW, availH;
			// The height the group may take downward when its own height is unknown (what is left of the known room above).
			public float roomH;
			// The width the group may take when its own width is unknown: what is left of the known room beside it, less
			// what its parent drew after it the time before; and where its child groups ended (horizontal groups).
			public float roomW;
			public List<KeyValuePair<int, float>> childEnds = new List<KeyValuePair<int, float>>();
			public RectOffset padding = new RectOffset();
			public RectOffset margin = new RectOffset();
			public float cursor;
			public float extentW, extentH;
			public int lastMargin;
			public bool first = true;
			public Options options;
			public GUIDrawn drawn;
			public float localX, localY;
			// For a GUILayout scroll view: its rect in the parent and the key of its remembered content size.
			public bool isScroll;
			public Rect scrollRect;
			public Vector2 scrollKey;
			// Call-order number, and the share of room each FlexibleSpace takes.
			public int index;
			public float flexUnit, flexUsed;
			public int flexCount;
		}

		internal struct Options {
			public float? width, height, minWidth, maxWidth, minHeight, maxHeight;
			public bool? expandWidth, expandHeight;
		}

		private static readonly List<Group> s_Groups = new List<Group>();
		private static Rect s_LastRect;
		private static readonly Dictionary<Vector2, Vector2> s_ScrollContent = new Dictionary<Vector2, Vector2>();
		private static int s_GroupCounter;
		/// By behaviour and group number: content along the group's axis without flexible space (x), number of FlexibleSpaces (y).
		private static readonly Dictionary<KeyValuePair<int, int>, Vector2> s_FlexCache = new Dictionary<KeyValuePair<int, int>, Vector2>();
		/// By behaviour and group number: what its horizontal parent drew after it the time before.
		private static readonly Dictionary<KeyValuePair<int, int>, float> s_TrailCache = new Dictionary<KeyValuePair<int, int>, float>();
		/// The behaviour whose OnGUI runs (set by the frame loop), so that its groups' numbers are its own.
		internal static int s_Owner;

		internal static void ClearCaches() {
			s_ScrollContent.Clear();
			s_FlexCache.Clear();
			s_TrailCache.Clear();
		}

		private static void Add(Group g) {
			g.index = s_GroupCounter++;
			float avail = g.vertical ? g.availH : g.availW;
			Vector2 cached;
			if (avail > 0f && s_FlexCache.TryGetValue(new KeyValuePair<int, int>(s_Owner, g.index), out cached) && cached.y > 0f) g.flexUnit = Math.Max(0f, (avail - cached.x) / cached.y);
			s_Groups.Add(g);
		}

		private static void Remember(Group g) {
			s_FlexCache[new KeyValuePair<int, int>(s_Owner, g.index)] = new Vector2((g.vertical ? g.extentH : g.extentW) - g.flexUsed, g.flexCount);
			foreach (KeyValuePair<int, float> end in g.childEnds) s_TrailCache[new KeyValuePair<int, int>(s_Owner, end.Key)] = Math.Max(0f, g.extentW - end.Value);
		}

		internal static void Reset() {
			s_GroupCounter = 0;
			s_Groups.Clear();
			s_LastRect = new Rect(0f, 0f, 1f, 1f);
		}

		internal static Options Parse(GUILayoutOption[] options) {
			Options o = new Options();
			if (options == null) return o;
			foreach (GUILayoutOption opt in options) {
				if (opt == null) continue;
				switch (opt.type) {
					case GUILayoutOption.Type.fixedWidth: o.width = opt.value; break;
					case GUILayoutOption.Type.fixedHeight: o.height = opt.value; break;
					case GUILayoutOption.Type.minWidth: o.minWidth = opt.value; break;
					case GUILayoutOption.Type.maxWidth: o.maxWidth = opt.value; break;
					case GUILayoutOption.Type.minHeight: o.minHeight = opt.value; break;
					case GUILayoutOption.Type.maxHeight: o.maxHeight = opt.value; break;
					case GUILayoutOption.Type.stretchWidth: o.expandWidth = opt.value != 0f; break;
					case GUILayoutOption.Type.stretchHeight: o.expandHeight = opt.value != 0f; break;
				}
			}
			return o;
		}

		private static Group Current {
			get {
				if (s_Groups.Count == 0) {
					Group root = new Group();
					root.vertical = true; root.isRoot = true;
					root.rect = new Rect(0f, 0f, Screen.width, Screen.height);
					root.availW = Screen.width; root.availH = Screen.height;
					Add(root);
				}
				return s_Groups[s_Groups.Count - 1];
			}
		}

		private static void PushRoot(Rect rect, RectOffset padding) {
			Group g = new Group();
			g.vertical = true; g.isRoot = true;
			g.rect = rect;
			g.padding = padding ?? new RectOffset();
			g.availW = Math.Max(0f, rect.width - g.padding.horizontal);
			g.availH = Math.Max(0f, rect.height - g.padding.vertical);
			g.roomH = g.availH;
			g.roomW = g.availW;
			Add(g);
		}

		/// What is left of the known room beside an entry at local with margin m in g, less what followed it (trail).
		private static float RoomW(Group g, Vector2 local, RectOffset m, float trail) {
			return Math.Max(0f, (g.availW > 0f ? g.availW : g.roomW) - local.x - m.right - (g.vertical ? 0f : trail));
		}

		/// What is left of the known room above for an entry at local with margin m in g.
		private static float Room(Group g, Vector2 local, RectOffset m) {
			return Math.Max(0f, (g.availH > 0f ? g.availH : g.roomH) - local.y - m.bottom);
		}

		private static Group PopToRoot() {
			while (s_Groups.Count > 0) {
				Group g = s_Groups[s_Groups.Count - 1];
				s_Groups.RemoveAt(s_Groups.Count - 1);
				Remember(g);
				if (g.isRoot) return g;
			}
			return null;
		}

		internal static void BeginWindow(Rect windowRect, GUIStyle style) { PushRoot(new Rect(0f, 0f, windowRect.width, windowRect.height), style.padding); }
		internal static void EndWindow() { PopToRoot(); }

		internal static void BeginArea(Rect screenRect, GUIStyle style) { PushRoot(new Rect(0f, 0f, screenRect.width, screenRect.height), style.padding); }
		internal static void EndArea() { PopToRoot(); }

		private static float Clamp(float v, float? min, float? max) {
			if (max.HasValue && v > max.Value) v = max.Value;
			if (min.HasValue && v < min.Value) v = min.Value;
			return v;
		}

		/// The width and height an entry gets in group g (0 where nothing decides it and size gives 0).
		private static Vector2 Size(Group g, Vector2 size, GUIStyle style, Options o, GUIContent content, RectOffset m, bool isGroup) {
			float w = size.x, h = size.y;
			bool wKnown = true;
			if (o.width.HasValue) w = o.width.Value;
			else if (style.fixedWidth != 0f) w = style.fixedWidth;
			else if (g.vertical && (o.expandWidth ?? style.stretchWidth) && g.availW > 0f) w = g.availW - m.left - m.right;
			else if (!g.vertical && o.expandWidth == true && g.availW > 0f) w = g.availW - g.cursor - Math.Max(g.first ? 0 : g.lastMargin, m.left) - m.right;
			else wKnown = !isGroup;
			w = Math.Max(0f, Clamp(w, o.minWidth, o.maxWidth));
			if (o.height.HasValue) h = o.height.Value;
			else if (style.fixedHeight != 0f) h = style.fixedHeight;
			else if (o.expandHeight == true && g.availH > 0f) {
				h = g.vertical ? g.availH - g.cursor - Math.Max(g.first ? 0 : g.lastMargin, m.top) - m.bottom : g.availH - m.top - m.bottom;
			} else if (!isGroup && content != null && style.wordWrap && wKnown && w != size.x) {
				h = style.CalcHeight(content, w);
			}
			h = Math.Max(0f, Clamp(h, o.minHeight, o.maxHeight));
			return new Vector2(wKnown ? w : 0f, h);
		}

		/// Where the next entry with margin m starts in g, relative to g's inner origin.
		private static Vector2 NextPosition(Group g, RectOffset m) {
			if (g.vertical) return new Vector2(m.left, g.cursor + (g.first ? m.top : Math.Max(g.lastMargin, m.top)));
			return new Vector2(g.cursor + (g.first ? m.left : Math.Max(g.lastMargin, m.left)), m.top);
		}

		private static void Advance(Group g, Vector2 local, float w, float h, RectOffset m) {
			if (g.vertical) {
				g.cursor = local.y + h;
				g.lastMargin = m.bottom;
				g.extentW = Math.Max(g.extentW, local.x + w + m.right);
				g.extentH = Math.Max(g.extentH, g.cursor);
			} else {
				g.cursor = local.x + w;
				g.lastMargin = m.right;
				g.extentH = Math.Max(g.extentH, local.y + h + m.bottom);
				g.extentW = Math.Max(g.extentW, g.cursor);
			}
			g.first = false;
		}

		private static Rect Inner(Group g, Vector2 local, float w, float h) {
			return new Rect(g.rect.x + g.padding.left + local.x, g.rect.y + g.padding.top + local.y, w, h);
		}

		/// Places one control of content size `size` in the current group and returns its rect.
		internal static Rect Place(Vector2 size, GUIStyle style, GUILayoutOption[] options, GUIContent content) {
			if (style == null) style = GUIStyle.none;
			Group g = Current;
			Options o = Parse(options);
			RectOffset m = style.margin;
			Vector2 s = Size(g, size, style, o, content, m, false);
			Vector2 local = NextPosition(g, m);
			Advance(g, local, s.x, s.y, m);
			s_LastRect = Inner(g, local, s.x, s.y);
			return s_LastRect;
		}

		internal static void Space(float pixels) {
			Group g = Current;
			g.cursor += pixels;
			if (g.vertical) g.extentH = Math.Max(g.extentH, g.cursor); else g.extentW = Math.Max(g.extentW, g.cursor);
			g.lastMargin = 0;
			g.first = false;
		}

		/// Takes this group's share of the room its content left the time before.
		internal static void FlexibleSpace() {
			Group g = Current;
			g.cursor += g.flexUnit;
			g.flexUsed += g.flexUnit;
			g.flexCount++;
			if (g.vertical) g.extentH = Math.Max(g.extentH, g.cursor); else g.extentW = Math.Max(g.extentW, g.cursor);
			g.lastMargin = 0;
			g.first = false;
		}

		internal static void BeginGroup(bool vertical, GUIContent content, GUIStyle style, GUILayoutOption[] options) {
			if (style == null) style = GUIStyle.none;
			Group parent = Current;
			Options o = Parse(options);
			RectOffset m = style.margin;
			Vector2 s = Size(parent, Vector2.zero, style, o, null, m, true);
			Vector2 local = NextPosition(parent, m);
			Group g = new Group();
			g.vertical = vertical;
			g.rect = Inner(parent, local, s.x, s.y);
			g.localX = local.x; g.localY = local.y;
			g.padding = style.padding;
			g.margin = m;
			g.options = o;
			g.availW = s.x > 0f ? Math.Max(0f, s.x - g.padding.horizontal) : 0f;
			g.availH = s.y > 0f ? Math.Max(0f, s.y - g.padding.vertical) : 0f;
			g.roomH = g.availH > 0f ? g.availH : Math.Max(0f, Room(parent, local, m) - g.padding.vertical);
			if (content != null && content.RecordText.Length > 0) {
				int before = GUI.drawn.Count;
				GUI.Record("group", g.rect, content.RecordText);
				if (GUI.drawn.Count > before) g.drawn = GUI.drawn[GUI.drawn.Count - 1];
			}
			Add(g);
			float trail;
			g.roomW = g.availW > 0f ? g.availW : Math.Max(0f, RoomW(parent, local, m, s_TrailCache.TryGetValue(new KeyValuePair<int, int>(s_Owner, g.index), out trail) ? trail : 0f) - g.padding.horizontal);
		}

		internal static Rect EndGroup() {
			if (s_Groups.Count == 0) return s_LastRect;
			Group g = s_Groups[s_Groups.Count - 1];
			if (g.isRoot) return s_LastRect;
			s_Groups.RemoveAt(s_Groups.Count - 1);
			Remember(g);
			Group parent = Current;
			float trailW = g.vertical ? 0f : g.lastMargin, trailH = g.vertical ? g.lastMargin : 0f;
			float w = g.rect.width > 0f ? g.rect.width : Clamp(g.extentW + trailW + g.padding.horizontal, g.options.minWidth, g.options.maxWidth);
			float h = g.rect.height > 0f ? g.rect.height : Clamp(g.extentH + trailH + g.padding.vertical, g.options.minHeight, g.options.maxHeight);
			Rect r = new Rect(g.rect.x, g.rect.y, w, h);
			if (g.drawn != null) g.drawn.rect = GUIUtility.ToScreen(r);
			Advance(parent, new Vector2(g.localX, g.localY), w, h, g.margin);
			if (!parent.vertical) parent.childEnds.Add(new KeyValuePair<int, float>(g.index, parent.cursor + g.margin.right));
			s_LastRect = r;
			return r;
		}

		/// A GUILayout scroll view: its rect is placed now (width from the group, height from the options, the room
		/// left, or the content it had last time); its content is laid out in a vertical group inside.
		internal static Vector2 BeginScrollView(Vector2 scrollPosition, bool alwaysH, bool alwaysV, GUIStyle hStyle, GUIStyle vStyle, GUIStyle background, GUILayoutOption[] options) {
			if (background == null) background = GUIStyle.none;
			Group g = Current;
			Options o = Parse(options);
			RectOffset m = background.margin;
			Vector2 local = NextPosition(g, m);
			Vector2 key = GUIUtility.ToRoot(Inner(g, local, 0f, 0f)).position;
			Vector2 content;
			bool known = s_ScrollContent.TryGetValue(key, out content);
			if (o.expandWidth == null) o.expandWidth = true;
			Vector2 s = Size(g, known ? content : Vector2.zero, background, o, null, m, false);
			if (!o.height.HasValue && background.fixedHeight == 0f && o.expandHeight != true && known) s.y = Clamp(content.y, o.minHeight, o.maxHeight);
			// An expanding scroll view in a group of unknown height takes the room left below it, as the engine stretches it.
			if (!o.height.HasValue && background.fixedHeight == 0f && o.expandHeight == true && g.availH <= 0f && Room(g, local, m) > 0f) s.y = Room(g, local, m);
			// One wider than the room left beside it (in a group of unknown width) is narrowed to that room, as the engine
			// shrinks a scroll view to what its group gets.
			float contentW = s.x;
			if (!o.width.HasValue && background.fixedWidth == 0f && o.expandWidth != false && g.availW <= 0f && RoomW(g, local, m, 0f) > 0f && s.x > RoomW(g, local, m, 0f)) s.x = RoomW(g, local, m, 0f);
			Advance(g, local, s.x, s.y, m);
			Rect r = Inner(g, local, s.x, s.y);
			Rect view = new Rect(0f, 0f, known ? Math.Max(content.x, 0f) : s.x, known ? content.y : s.y);
			Vector2 result = GUI.BeginScrollView(r, scrollPosition, view, alwaysH, alwaysV, hStyle ?? GUI.skin.horizontalScrollbar, vStyle ?? GUI.skin.verticalScrollbar, background);
			Group inner = new Group();
			inner.vertical = true; inner.isRoot = true; inner.isScroll = true;
			// The content keeps the width it had when the view was narrowed to its room.
			inner.rect = new Rect(0f, 0f, contentW, 0f);
			inner.availW = contentW;
			inner.scrollRect = r;
			inner.scrollKey = key;
			Add(inner);
			return result;
		}

		internal static void EndScrollView(bool handleScrollWheel) {
			Group inner = null;
			for (int i = s_Groups.Count - 1; i >= 0; i--) if (s_Groups[i].isScroll) { inner = s_Groups[i]; break; }
			if (inner != null) {
				while (s_Groups.Count > 0 && s_Groups[s_Groups.Count - 1] != inner) { Remember(s_Groups[s_Groups.Count - 1]); s_Groups.RemoveAt(s_Groups.Count - 1); }
				s_Groups.RemoveAt(s_Groups.Count - 1);
				Remember(inner);
				s_ScrollContent[inner.scrollKey] = new Vector2(inner.extentW, inner.extentH + inner.lastMargin);
			}
			GUI.EndScrollView(handleScrollWheel);
			if (inner != null) s_LastRect = inner.scrollRect;
		}

		public static Rect GetLastRect() { return s_LastRect; }
	}
}
