/*
 * Shows invite candidates in blocks, one UIGrid per m_iGridItemsCount friends, and builds only the
 * blocks near the visible area. Setting numItems clears all blocks and builds the first. From then
 * on, LateUpdate checks each block against the clip area and creates its neighbours as they come
 * near. CreateGrid places each new block beside an existing one and drops far ones. With 12 per
 * block, block 2 holds friends 24 to 35.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ReqFriendContainer : MonoBehaviour {

    [SerializeField] public ReqFriendItem ItemPrefab;


    public Friend[] friends;


    public GameObject m_pGridPrefab;
    public int m_iGridItemsCount = 12;

    private Dictionary<int, GridData> _grids = new Dictionary<int, GridData>();
    protected int _itemsCount = 0;

    public int m_iGridCreateTreshold = 100;     // when scroll moves by this amount create new grid
    public int m_iGridDestroyRange = 2;         // destroy grid if further then this

    private Vector3 _startingPosition;
    private float _clipRange;
    private UIGrid _grid;
    private UIPanel _panel;
    private Transform _transform;
    private int _gridItemsLen;
    private float _gridLen;

    private bool firstGridExists = false;
    private int _firstGridIndx = 0;

    private Vector3 _vGridOffest;


    bool Horisontal = true; 

    [Serializable]
    class GridData
    {
        public Vector3 m_vPosition
        {
            set { grid.gameObject.transform.localPosition = value; }
            get { return grid.gameObject.transform.localPosition; }
        }
        public UIGrid grid;
    }

    // Use this for initialization
    void Awake()
    {
        _transform = transform;

        var drag = gameObject.GetComponent<UIDraggablePanel>();
        Horisontal = (drag.scale.x > 0);

        _panel = gameObject.GetComponent<UIPanel>();
        // The start includes the clip centre, so scroll offsets are measured from where the panel
        // began.
        _startingPosition = transform.localPosition + new Vector3(_panel.clipRange.x, _panel.clipRange.y, 0);
        _clipRange = Horisontal ? _panel.clipRange.z : _panel.clipRange.w;
        _grid = m_pGridPrefab.GetComponent<UIGrid>();
        // Rows per block round up: 12 items at 5 per line give (12 + 4) / 5 = 3 rows, and 3 rows
        // times the cell size give the spacing between blocks.
        if (_grid.maxPerLine != 0)
            _gridItemsLen = (m_iGridItemsCount + _grid.maxPerLine - 1) / _grid.maxPerLine;
        else
            _gridItemsLen = m_iGridItemsCount;
        _gridLen = _gridItemsLen * (Horisontal ? _grid.cellWidth : _grid.cellHeight);

        _vGridOffest = Horisontal ? new Vector3(_gridLen, 0, 0) : new Vector3(0, -_gridLen, 0);
    }

    void LateUpdate()
    {
        if (Application.isPlaying == false)
            return;

        // This is the panel's offset from its start along the scroll axis. The vertical case is
        // negated so both axes are measured the same way.
        float parentPos = Horisontal ? _transform.localPosition.x - _startingPosition.x : -(_transform.localPosition.y - _startingPosition.y);

        // New indexes are collected first, because CreateGrid changes _grids, which cannot be
        // altered while its keys are enumerated.
        List<int> gridsToCreate = new List<int>();
        foreach (var index in _grids.Keys)
        {
            float pos = parentPos + (index - _firstGridIndx)*_gridLen;
            float posEnd = pos + _gridLen;

            // A block that starts less than the threshold before the view needs its predecessor.
            // One whose end falls short of the clip range plus the threshold needs its successor.
            // Duplicate, negative and past-the-end indexes are dropped later.
            if (pos > -m_iGridCreateTreshold)
            {
                gridsToCreate.Add(index - 1);
            }
            if (posEnd < m_iGridCreateTreshold + _clipRange)
            {
                gridsToCreate.Add(index + 1);
            }
        }

        foreach (var index in gridsToCreate)
        {
            CreateGrid(index);
        }
    }

    void CreateGrid(int indx)
    {
        if (indx >= 0 && _grids.ContainsKey(indx) == false)
        {
            GridData gridData = CreateGridGameObject(indx);
            if (gridData == null)
                return;
            _grids.Add(indx, gridData);
            if (_grids.ContainsKey(indx - 1))
            {
                // The new block goes one block length after its predecessor, or before its
                // successor when there is no predecessor.
                gridData.m_vPosition = _grids[indx - 1].m_vPosition + _vGridOffest;
            }
            else
            {
                gridData.m_vPosition = _grids[indx + 1].m_vPosition - _vGridOffest;
            }
            // destroy grids that are too far
            DestroyGrid(indx - m_iGridDestroyRange - 1);
            DestroyGrid(indx + m_iGridDestroyRange + 1);
        }
    }

    void DestroyGrid(int indx)
    {
        if (_grids.ContainsKey(indx))
        {
            Destroy(_grids[indx].grid.gameObject);
            _grids.Remove(indx);
        }
    }

    public void Show(int itemsCount)
    {
        _itemsCount = itemsCount;
        GridData firstGrid = CreateGridGameObject(0);
        if (firstGrid != null)
            _grids.Add(0, firstGrid);
    }

    public void Show(int itemsCount, int indexToFocusOn)
    {
        // Focusing on friend 30 with 12 per block starts at block 2.
        int firstGridIndx = indexToFocusOn / m_iGridItemsCount;
        _itemsCount = itemsCount;
        GridData firstGrid = CreateGridGameObject(firstGridIndx);
        if (firstGrid != null)
            _grids.Add(firstGridIndx, firstGrid);
    }

    GridData CreateGridGameObject(int gridIndx)
    {
        int indx = gridIndx * m_iGridItemsCount;
        int end = indx + m_iGridItemsCount;
        // With 30 friends, block 2 holds 24 to 29. With 24 friends, block 2 is empty, so null is
        // returned and no block is added.
        end = (_itemsCount < end) ? _itemsCount : end;
        if (indx >= end)
            return null;
        var grid = UIToolsInstantiate(m_pGridPrefab, gameObject);
        grid.name = "Grid " + gridIndx;

        var gridI = grid.GetComponent<UIGrid>();

        for (int i = indx; i < end; ++i)
        {
            var item = UIToolsInstantiate(ItemPrefab.gameObject, grid);
            if (item)
                item.GetComponent<ReqFriendItem>().init(friends[i]);
        }

        var gridData = new GridData { grid = gridI };

        gridI.Reposition();
		// Only the first block ever built sets _firstGridIndx, which LateUpdate measures other
		// blocks against.
		if (firstGridExists == false)
		{
			firstGridExists = true;
			_firstGridIndx = gridIndx;
		}
        return gridData;
    }


    public static GameObject UIToolsInstantiate(GameObject prefab, GameObject parent)
    {
        if (prefab != null)
        {
            var go = UnityEngine.Object.Instantiate(prefab) as GameObject;
            if (go != null)
            {
                if (parent != null)
                {
                    go.transform.parent = parent.transform;
                }
                go.transform.localPosition = prefab.transform.position;
                go.transform.localScale = Vector3.one;
                return go;
            }
        }

        return null;
    }

    public int numItems
    {
        // Every set builds the grids anew for the current friends.
        set {
            foreach (var g in _grids.Values)
                Destroy(g.grid.gameObject);
            _grids.Clear();
            Show(value);
        }
    }
    

    public void reFresh() {
        var scripts = GetComponentsInChildren<ReqFriendItem>();
        foreach (var v in scripts) {
            v.init(v.myFriend);
        }
   }
}
