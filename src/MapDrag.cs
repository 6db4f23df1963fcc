/*
 * Scrolls the map vertically while the pointer is dragged, then keeps it gliding with a decaying
 * speed after release. Each move is clamped by CalculateConstsraints and reported to
 * MapPositioner.OnMapMoved. Awake sets normal game mode, restores time scale, publishes the static
 * instance and raises OnMapLoaded. Update ignores input while a menu, the cross-promotion ad or
 * the subscription panel is showing.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Collections;

public class MapDrag : MonoBehaviour {
    public static MapDrag instance;
    Vector3 mouseDownPos;
    Vector3 lastMousePosition;
    public bool CanDrag;
    public Transform MapParent;
    float lastDrag;
    public bool IsDragging;
    public GameObject MoreComingSoon;

    public RectTransform refMapTileRect;
    public RectTransform refCanvasRect;
    public float bottomM = -100000;

    public static event Action OnMapLoaded;

    private void Awake()
    {
        Common.GAME_MODE = Common.EGAME_MODE.NORMAL;
        Time.timeScale = 1f;
        CanDrag = true;
        instance = this;
        if (OnMapLoaded != null)
        {
            OnMapLoaded();
        }
    }

    private void Update()
    {

        if (MenuPanel.CurrentlyIn != null || CrossPromotionAd.instance.gameObject.activeSelf || SubscriptionHandler.instance.gameObject.activeSelf)
        {
            return;
        }


        Vector3 mousePos = Input.mousePosition;
        // Converts the pointer to world space at depth 10, then zeroes z so positions compare only
        // in x and y.
        mousePos.z = 10;
        mousePos = Camera.main.ScreenToWorldPoint(mousePos);
        mousePos.z = 0;
        
        if (!CanDrag)
        {
            // While dragging is disabled, the last position still follows the pointer, so the
            // first delta after re-enabling starts from the current pointer position.
            lastMousePosition = mousePos;
            return;
        }

        if (Input.GetMouseButtonDown(0))
        {
            OnMouseDown(mousePos);
        }
        else if (Input.GetMouseButton(0))
        {
            if (lastMousePosition != mousePos)
            {
                OnMouseMoved(mousePos);
            }
        }
        else if (Input.GetMouseButtonUp(0))
        {
            OnMouseUp(mousePos);
        }
    }

    void OnMouseDown(Vector3 mousePosition)
    {
        lastDrag = 0;
        mouseDownPos = mousePosition;
        lastMousePosition = mousePosition;
    }

    void OnMouseMoved(Vector3 mousePosition)
    {
        // Movement within 0.1 world units of the press point is ignored. Once it is exceeded,
        // mouseDownPos.y becomes 10000, so the check passes for the rest of the drag.
        if (Mathf.Abs(mousePosition.y - mouseDownPos.y) < 0.1f)
        {
            lastMousePosition = mousePosition;
            return;
        }
        mouseDownPos.y = 10000;

        DragBy(mousePosition.y - lastMousePosition.y);
        lastMousePosition = mousePosition;
    }

    void OnMouseUp(Vector3 mousePosition)
    {
        IsDragging = false;
        StartCoroutine(elastic());
    }

    public void DragBy(float y)
    {
        IsDragging = true;
        lastDrag = y;
        MapParent.transform.position += Vector3.up * y;
        CalculateConstsraints();
        bool outValue;
        MapPositioner.instance.OnMapMoved(out outValue);
    }

    IEnumerator elastic()
    {
        // The glide starts from double the last drag delta, moves a tenth of it each frame and
        // decays by 0.9 until it is 0.1 or less. For example, 0.5 becomes 1 and moves 0.1, then
        // 0.09. A tap with no drag leaves lastDrag at 0, so no glide happens.
        lastDrag *= 2f;
        while (Mathf.Abs(lastDrag) > 0.1f)
        {
            MapParent.transform.position += Vector3.up * (lastDrag * 0.1f);
            CalculateConstsraints();
            bool outValue;
            MapPositioner.instance.OnMapMoved(out outValue);
            lastDrag *= 0.9f;
            yield return null;
        }
    }

    void CalculateConstsraints()
    {
        // -100000 marks bottomM as not yet computed. It is set once, to half the difference
        // between the tile height and the canvas height.
        if (bottomM == -100000)
        {
            bottomM = refMapTileRect.sizeDelta.y - refCanvasRect.sizeDelta.y;
            bottomM *= 0.5f;
        }
        // The upper limit adds 20% of the tile height. For example, tile 2000 and canvas 1000 give
        // bottomM 500 and Top 900.
        float Top = bottomM + refMapTileRect.sizeDelta.y * 0.2f;
        
        if (MapParent.transform.localPosition.y > Top)
        {
            MapParent.transform.localPosition = new Vector3(0, Top, 0);
        }
        // The lower clamp runs after the upper one, so it wins if the limits overlap.
        if (MapParent.transform.localPosition.y < YLimit())
        {
            MapParent.transform.localPosition = Vector3.up * YLimit();
        }
    }

    float YLimit()
    {
        float heightAdd = -0.01f;

        // Adds 1% of the map height to the highest available level's position, because heightAdd
        // is negative.
        return MapPositioner.instance.GetLevelPosition(MapPositioner.MaxLevelAvialable()) - MapPositioner.instance.mapSize.y * heightAdd;
    }

    public void PositionComingSoon()
    {
        // Places the notice at the negated lower limit plus 27% of the map height.
        MoreComingSoon.transform.localPosition = new Vector3(0, -YLimit() + MapPositioner.instance.mapSize.y * 0.27f, 0);
        MoreComingSoon.SetActive(true);
    }
}
