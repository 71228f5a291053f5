// Stand-in for NGUI's layout helpers: UIScrollView, UIGrid and UITable (they place their active children in rows).
using System.Collections.Generic;
using UnityEngine;

public class UIScrollView : MonoBehaviour {
	/// <summary>Nothing drags a scroll view here, so its content never leaves the start and there is nothing to move back.</summary>
	public void ResetPosition() {
	}
}

/// <summary>Places the active children in cells of one size, maxPerLine to a row (0: one row), on the frame after repositionNow is set.</summary>
public class UIGrid : MonoBehaviour {
	public float cellWidth = 200f, cellHeight = 200f;
	public int maxPerLine;
	public bool repositionNow;

	void Start() {
		Reposition();
	}

	void Update() {
		if (repositionNow) Reposition();
	}

	public void Reposition() {
		repositionNow = false;
		Place(transform, maxPerLine, cellWidth, cellHeight);
	}

	internal static void Place(Transform parent, int perLine, float w, float h) {
		List<Transform> kids = new List<Transform>();
		for (int i = 0; i < parent.childCount; i++) {
			Transform t = parent.GetChild(i);
			if (t.gameObject.activeSelf) kids.Add(t);
		}
		for (int i = 0; i < kids.Count; i++) {
			int x = perLine > 0 ? i % perLine : i, y = perLine > 0 ? i / perLine : 0;
			kids[i].localPosition = new Vector3(x * w, -y * h, kids[i].localPosition.z);
		}
	}
}

/// <summary>Like UIGrid, with the cell as large as the largest child widget plus padding, columns to a row (0: one row).</summary>
public class UITable : MonoBehaviour {
	public int columns;
	public Vector2 padding;
	public bool repositionNow;

	void Start() {
		Reposition();
	}

	void Update() {
		if (repositionNow) Reposition();
	}

	public void Reposition() {
		repositionNow = false;
		int w = 0, h = 0;
		foreach (UIWidget widget in GetComponentsInChildren<UIWidget>()) {
			if (widget.transform.parent != transform) continue;
			w = Mathf.Max(w, widget.width);
			h = Mathf.Max(h, widget.height);
		}
		UIGrid.Place(transform, columns, w + 2 * padding.x, h + 2 * padding.y);
	}
}
