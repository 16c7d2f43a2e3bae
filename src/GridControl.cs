/*
 * Builds a table UI by cloning a row template under this object and placing each new row rowHeight
 * lower than the last. Each row is filled from a dictionary whose keys name child cells: a Sprite
 * value goes to the cell's Image, and any other value goes to its Text through ToString.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GridControl : MonoBehaviour
{
    public RectTransform rowTemplate;
    public float rowHeight = 30f;

    List<RectTransform> _rows = new List<RectTransform>();

    public void ClearRows()
    {
        foreach (var row in _rows)
        {
            Destroy(row.gameObject);
        }
        _rows.Clear();
    }

    public void AddRow(Dictionary<string, object> row)
    {
        RectTransform rt = Instantiate(rowTemplate, transform);
        // Uses the count before the add, so with the default height rows 0, 1 and 2 sit at y = 0,
        // -30 and -60.
        rt.anchoredPosition = new Vector2(0f, -rowHeight * _rows.Count);
        rt.gameObject.SetActive(true);
        _rows.Add(rt);

        foreach (var cell in row)
        {
            // Keys with no child of that name are skipped.
            Transform t = rt.Find(cell.Key);
            if (t == null)
            {
                continue;
            }
            if (cell.Value is Sprite)
            {
                t.GetComponent<Image>().sprite = cell.Value as Sprite;
            }
            else
            {
                t.GetComponent<Text>().text = cell.Value.ToString();
            }
        }
    }
}
