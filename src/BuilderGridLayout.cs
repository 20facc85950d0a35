using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The behaviour builder's grid. Each block sits in a cell CELL_WIDTH by CELL_HEIGHT; cell (0, 0)
/// is at the top-left corner of this RectTransform, columns run right and rows run down. The start
/// object is always the first entry and sits in cell (0, 0). Entries keep the order they were added
/// in, which is also their sibling order, so GetNodeByIndex answers BehaviorNode.GridIndex. An
/// active else branch takes the cell to the right of its node.
/// </summary>
public class BuilderGridLayout : MonoBehaviour
{
    private const float CELL_WIDTH = 200f;
    private const float CELL_HEIGHT = 160f;
    /// <summary>
    /// Added to the else node's width for its offset from its node (BehaviorNode.elseNode); with
    /// 100 wide blocks that is one cell.
    /// </summary>
    public const float ELSE_PLACEMENT = CELL_WIDTH - 100f;

    /// <summary>
    /// PinchZoom keeps here whether a single finger scrolls the build area.
    /// </summary>
    public bool allowScroll;

    private class GridEntry
    {
        public RectTransform item;
        public bool placed;
        public int x;
        public int y;
        public bool hasElse;
    }

    private List<GridEntry> m_entries = new List<GridEntry>();
    private float m_startY;

    void Start()
    {
        SetStartY();
    }

    /// <summary>
    /// Puts the block in the free cell nearest to where it is (without snap it keeps its place
    /// inside the cell). With pushAside it takes the first cell to the right of a taken one and
    /// moves what stands there aside, as the two pieces of a split combo do.
    /// </summary>
    public void AddObject(RectTransform obj, bool snap = true, bool pushAside = false)
    {
        Vector3 local = transform.InverseTransformPoint(obj.position);
        GridEntry entry = Enter(obj);
        Vector2 cell = GetGridFromPosition(local);
        int x = (int)cell.x;
        int y = (int)cell.y;
        // The first entry is the start object, at the head of the grid.
        if (m_entries.Count == 1)
        {
            x = y = 0;
        }
        if (pushAside)
        {
            while (!IsFree(x, y))
            {
                x++;
                PushAsideSpace(new Vector2(x, y));
            }
        }
        else
        {
            FindFreeCell(local, ref x, ref y);
        }
        SetCell(entry, x, y, snap);
    }

    /// <summary>
    /// Puts a loaded block back in the cell it was saved in, or the nearest free one.
    /// </summary>
    public void AddObjectByGridPos(RectTransform obj, int x, int y)
    {
        GridEntry entry = Enter(obj);
        FindFreeCell(CellPosition(x, y), ref x, ref y);
        SetCell(entry, x, y, true);
    }

    /// <summary>
    /// Moves a block to the free cell nearest to a world position; its else branch goes along.
    /// </summary>
    public void MoveObject(RectTransform obj, Vector3 position)
    {
        GridEntry entry = Find(obj);
        if (entry == null)
        {
            return;
        }
        entry.placed = false;
        Vector3 local = transform.InverseTransformPoint(position);
        Vector2 cell = GetGridFromPosition(local);
        int x = (int)cell.x;
        int y = (int)cell.y;
        FindFreeCell(local, ref x, ref y);
        SetCell(entry, x, y, true);
        if (entry.hasElse)
        {
            PushAsideSpace(new Vector2(x + 1, y));
        }
    }

    /// <summary>
    /// Takes the block off the grid for good, freeing its cell and its else cell.
    /// </summary>
    public void RemoveObject(RectTransform obj)
    {
        GridEntry entry = Find(obj);
        if (entry != null)
        {
            m_entries.Remove(entry);
        }
    }

    /// <summary>
    /// Frees the block's cell while it stays in the grid, until MoveObject places it again.
    /// </summary>
    public void RemoveGridLoc(RectTransform obj)
    {
        GridEntry entry = Find(obj);
        if (entry != null)
        {
            entry.placed = false;
        }
    }

    /// <summary>
    /// Shifts a block by whole cells without checking the cell it lands on: callers shift a whole
    /// band of blocks one after another.
    /// </summary>
    public void AdjustCellPosition(RectTransform obj, int down, int right)
    {
        GridEntry entry = Find(obj);
        if (entry != null && entry.placed)
        {
            SetCell(entry, entry.x + right, entry.y + down, true);
        }
    }

    /// <summary>
    /// Remembers the world height of the grid's top edge before a zoom.
    /// </summary>
    public void SetStartY()
    {
        m_startY = ToWorld(new Vector3(0f, GetComponent<RectTransform>().rect.max.y, 0f)).y;
    }

    /// <summary>
    /// After a zoom, moves the grid so its top edge is back where SetStartY found it.
    /// </summary>
    public void AdjustPositionByScale()
    {
        float top = ToWorld(new Vector3(0f, GetComponent<RectTransform>().rect.max.y, 0f)).y;
        transform.position += new Vector3(0f, m_startY - top, 0f);
    }

    /// <summary>
    /// The cell (x column, y row) of a position local to the grid.
    /// </summary>
    public Vector2 GetGridFromPosition(Vector3 position)
    {
        Rect area = GetComponent<RectTransform>().rect;
        int x = Mathf.FloorToInt((position.x - area.min.x) / CELL_WIDTH);
        int y = Mathf.FloorToInt((area.max.y - position.y) / CELL_HEIGHT);
        return new Vector2(Mathf.Max(x, 0), Mathf.Max(y, 0));
    }

    /// <summary>
    /// Frees a cell, as for an else node: when a block stands in it, every block in that column and
    /// the columns to its right moves one column right.
    /// </summary>
    public void PushAsideSpace(Vector2 cell)
    {
        int x = (int)cell.x;
        if (ItemAt(x, (int)cell.y) == null)
        {
            return;
        }
        foreach (GridEntry entry in m_entries)
        {
            if (entry.placed && entry.x >= x)
            {
                SetCell(entry, entry.x + 1, entry.y, true);
            }
        }
    }

    /// <summary>
    /// Gives the else node the cell right of its node, moving aside what stands there.
    /// </summary>
    public void AddElse(ElseNode elseNode)
    {
        GridEntry entry = Find(elseNode.parentNode.GetComponent<RectTransform>());
        if (entry == null || !entry.placed)
        {
            return;
        }
        PushAsideSpace(new Vector2(entry.x + 1, entry.y));
        entry.hasElse = true;
    }

    /// <summary>
    /// Frees the cell of the node's else branch.
    /// </summary>
    public void RemoveElse(BehaviorNode node)
    {
        GridEntry entry = Find(node.GetComponent<RectTransform>());
        if (entry != null)
        {
            entry.hasElse = false;
        }
    }

    /// <summary>
    /// The nearest block above this one in its column, the start object included.
    /// </summary>
    public checkConection GetNodeAbove(BehaviorNode node)
    {
        GridEntry entry = Find(node.GetComponent<RectTransform>());
        if (entry == null || !entry.placed)
        {
            return null;
        }
        GridEntry above = null;
        foreach (GridEntry other in m_entries)
        {
            if (other.placed && other.x == entry.x && other.y < entry.y && (above == null || other.y > above.y))
            {
                above = other;
            }
        }
        return above != null ? above.item.GetComponent<checkConection>() : null;
    }

    /// <summary>
    /// The combo in the cell left of the block's position whose else slot is still empty, so the
    /// block dropped there becomes its else.
    /// </summary>
    public ComboNode GetComboAdjacent(RectTransform obj)
    {
        Vector2 cell = GetGridFromPosition(transform.InverseTransformPoint(obj.position));
        GridEntry left = ItemAt((int)cell.x - 1, (int)cell.y);
        if (left == null)
        {
            return null;
        }
        ComboNode combo = left.item.GetComponent<ComboNode>();
        if (combo != null && combo.elseNode != null && combo.elseNode.linkedNode == null)
        {
            return combo;
        }
        return null;
    }

    /// <summary>
    /// The block at a grid index (the start object is 0), or null.
    /// </summary>
    public BehaviorNode GetNodeByIndex(int index)
    {
        if (index < 0 || index >= m_entries.Count)
        {
            return null;
        }
        return m_entries[index].item.GetComponent<BehaviorNode>();
    }

    /// <summary>
    /// The blocks on the grid, without the start object.
    /// </summary>
    public List<BehaviorNode> AllNodes()
    {
        List<BehaviorNode> nodes = new List<BehaviorNode>();
        foreach (GridEntry entry in m_entries)
        {
            BehaviorNode bn = entry.item.GetComponent<BehaviorNode>();
            if (bn != null)
            {
                nodes.Add(bn);
            }
        }
        return nodes;
    }

    /// <summary>
    /// World points of an arrow from a block (or an else node) to a block on the grid, or null when
    /// the target is not on it. It leaves by the bottom point; straight down into the top point
    /// when the target is lower in the same column with nothing between, otherwise along the gap
    /// below the start's row and the gap beside the target's column into its left or right point.
    /// outIndex is the arrow's point on its own node (1 for an else branch), inIndex the target's
    /// point (0 top, 1 right, 3 left).
    /// </summary>
    public List<Vector3> GetArrowPath(checkConection from, checkConection to, ref int outIndex, ref int inIndex)
    {
        GridEntry target = Find(to.GetComponent<RectTransform>());
        if (target == null || !target.placed || from == to)
        {
            return null;
        }
        ElseNode elseNode = from.GetComponent<ElseNode>();
        GridEntry source = Find((elseNode != null ? elseNode.parentNode.transform : from.transform).GetComponent<RectTransform>());
        int fx, fy;
        if (source != null && source.placed)
        {
            fx = source.x + (elseNode != null ? 1 : 0);
            fy = source.y;
        }
        else
        {
            Vector2 cell = GetGridFromPosition(transform.InverseTransformPoint(from.transform.position));
            fx = (int)cell.x;
            fy = (int)cell.y;
        }
        outIndex = elseNode != null ? 1 : 2;

        Vector3 exit = from.conPoints[2].position;
        List<Vector3> path = new List<Vector3>();
        path.Add(exit);
        bool clear = target.x == fx && target.y > fy;
        for (int row = fy + 1; clear && row < target.y; row++)
        {
            clear = IsFree(fx, row);
        }
        if (clear)
        {
            inIndex = 0;
            path.Add(new Vector3(exit.x, to.conPoints[0].position.y, exit.z));
        }
        else
        {
            inIndex = target.x < fx ? 1 : 3;
            Vector3 entry = to.conPoints[inIndex].position;
            Vector3 corner = CellPosition(target.x, fy);
            corner = ToWorld(new Vector3(corner.x + (inIndex == 1 ? CELL_WIDTH : -CELL_WIDTH) / 2f, corner.y - CELL_HEIGHT / 2f, 0f));
            path.Add(new Vector3(exit.x, corner.y, exit.z));
            path.Add(new Vector3(corner.x, corner.y, exit.z));
            path.Add(new Vector3(corner.x, entry.y, exit.z));
            path.Add(entry);
        }
        return path;
    }

    /// <summary>
    /// Empties the grid. Children are taken out at once so that blocks added in the same frame get
    /// sibling indices from 0; Destroy only takes effect at the end of the frame.
    /// </summary>
    public void DestroyChildren()
    {
        for (int i = transform.childCount - 1; i >= 0; i--)
        {
            Transform child = transform.GetChild(i);
            child.SetParent(null);
            Destroy(child.gameObject);
        }
        m_entries.Clear();
    }

    GridEntry Enter(RectTransform obj)
    {
        // The entry goes last, as the object does among its siblings.
        GridEntry entry = Find(obj);
        if (entry == null)
        {
            entry = new GridEntry();
            entry.item = obj;
        }
        m_entries.Remove(entry);
        m_entries.Add(entry);
        entry.placed = false;
        obj.SetParent(transform, true);
        obj.SetAsLastSibling();
        obj.localScale = Vector3.one;
        return entry;
    }

    GridEntry Find(RectTransform obj)
    {
        foreach (GridEntry entry in m_entries)
        {
            if (entry.item == obj)
            {
                return entry;
            }
        }
        return null;
    }

    GridEntry ItemAt(int x, int y)
    {
        foreach (GridEntry entry in m_entries)
        {
            if (entry.placed && entry.x == x && entry.y == y)
            {
                return entry;
            }
        }
        return null;
    }

    bool IsFree(int x, int y)
    {
        GridEntry left = ItemAt(x - 1, y);
        return ItemAt(x, y) == null && (left == null || !left.hasElse);
    }

    /// <summary>
    /// Leaves x, y alone when that cell is free, else moves them to the free cell nearest to the
    /// local position, searching rings of cells around it.
    /// </summary>
    void FindFreeCell(Vector3 local, ref int x, ref int y)
    {
        if (IsFree(x, y))
        {
            return;
        }
        for (int ring = 1; ; ring++)
        {
            int bestX = -1;
            int bestY = -1;
            float best = Mathf.Infinity;
            for (int i = x - ring; i <= x + ring; i++)
            {
                for (int j = y - ring; j <= y + ring; j++)
                {
                    if (i < 0 || j < 0 || Mathf.Max(Mathf.Abs(i - x), Mathf.Abs(j - y)) < ring || !IsFree(i, j))
                    {
                        continue;
                    }
                    float distance = Vector3.Distance(CellPosition(i, j), local);
                    if (distance < best)
                    {
                        best = distance;
                        bestX = i;
                        bestY = j;
                    }
                }
            }
            if (bestX >= 0)
            {
                x = bestX;
                y = bestY;
                return;
            }
        }
    }

    void SetCell(GridEntry entry, int x, int y, bool snap)
    {
        entry.placed = true;
        entry.x = x;
        entry.y = y;
        if (snap)
        {
            entry.item.localPosition = CellPosition(x, y);
        }
        BehaviorNode bn = entry.item.GetComponent<BehaviorNode>();
        if (bn != null)
        {
            bn.gridX = x;
            bn.gridY = y;
        }
    }

    Vector3 CellPosition(int x, int y)
    {
        Rect area = GetComponent<RectTransform>().rect;
        return new Vector3(area.min.x + CELL_WIDTH * (x + 0.5f), area.max.y - CELL_HEIGHT * (y + 0.5f), 0f);
    }

    /// <summary>
    /// World point of a point local to the grid. The grid is only moved and scaled (scroll view,
    /// PinchZoom), never turned, so each axis maps on its own; the mapping is read back through
    /// InverseTransformPoint.
    /// </summary>
    Vector3 ToWorld(Vector3 local)
    {
        Vector3 origin = transform.InverseTransformPoint(Vector3.zero);
        Vector3 unit = transform.InverseTransformPoint(Vector3.one) - origin;
        return new Vector3((local.x - origin.x) / unit.x, (local.y - origin.y) / unit.y, transform.position.z);
    }
}
