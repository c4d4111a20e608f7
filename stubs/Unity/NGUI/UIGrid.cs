// Stand-in for NGUI's UIGrid: lays out its active children, sorted by name, in cells of
// cellWidth, in one row.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public float cellWidth = 100f;
    public bool repositionNow = false;

    void Start() { Reposition(); }

    void Update()
    {
        if (repositionNow)
        {
            repositionNow = false;
            Reposition();
        }
    }

    public void Reposition()
    {
        List<Transform> list = new List<Transform>();
        foreach (Transform t in transform)
            if (t.gameObject.activeSelf) list.Add(t);
        list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
        for (int x = 0; x < list.Count; x++)
            list[x].localPosition = new Vector3(cellWidth * x, 0, list[x].localPosition.z);
    }
}
