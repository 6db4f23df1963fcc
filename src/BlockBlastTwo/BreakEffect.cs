/*
 * Splits a template image into separate pieces and animates those pieces flying off when a block
 * breaks. On Awake the first instance scans the template texture and flood-fills each bright
 * region into a BreakShape. It then turns every shape into a SpriteMask kept in masks. Cache and
 * CreateSpinFallDown take, for each mask index, an inactive pooled CurveSprite clone from
 * internalGet, or build one holding a masked copy of the given sprite, so each piece shows only
 * its slice of that sprite. A pooled piece counts as in use while it is active and as free once it
 * is switched off.
 */
namespace BlockBlastTwo {
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class BreakEffect : MonoBehaviour {
    /// <summary>
    /// Set by the first BreakEffect to wake; later instances leave it unchanged.
    /// </summary>
    public static BreakEffect instance;
    public Sprite template;
    /// <summary>
    /// One mask per connected template region; an index into this list is also the index into Pool.
    /// </summary>
    public List<GameObject> masks = new List<GameObject>();
    /// <summary>
    /// Sprites already prewarmed by Cache, so each sprite is prewarmed at most once.
    /// </summary>
    List<Sprite> SpriteEffectsCreated = new List<Sprite>();
    /// <summary>
    /// Indexed by mask index, then by sprite; each list holds every piece built for that pair,
    /// whether active or not.
    /// </summary>
    List<Dictionary<Sprite, List<GameObject>>> Pool = new List<Dictionary<Sprite, List<GameObject>>>();
    void Awake() {
        if (instance == null) {
            instance = this;
            if (masks.Count == 0) {
                // StartCoroutine runs CreateMasks at once up to its first yield, and that yield
                // comes after all masks are built, so switching the object off on the next line
                // does not lose them.
                StartCoroutine(CreateMasks());
                gameObject.SetActive(false);
            }
        }
    }
    public void Cache(Sprite sprite) {
        if (SpriteEffectsCreated.Contains(sprite)) {
            return;
        }

        SpriteEffectsCreated.Add(sprite);
        List<GameObject> pool = new List<GameObject>();
        // Prewarms 15 pieces per mask, so 4 masks give 60 objects. Each taken piece is switched on
        // so internalGet skips it for the rest of the loop; all are switched off at the end so
        // later calls can reuse them.
        for (int ii = 0; ii < 15; ii++) {
            for (int i = 0; i < masks.Count; i++) {
                GameObject current = internalGet(sprite, i);
                if (current == null) {
                    current = Instantiate(ReferanceHandler.instance.CurveSprite);
                    CurveLerp curveLerp = current.GetComponent<CurveLerp>();
                    curveLerp.startScale = curveLerp.transform.localScale.x;
                    curveLerp.endScale = curveLerp.transform.localScale.x;
                    // The masked copy is added only when the CurveSprite clone arrives without
                    // children.
                    if (current.transform.childCount == 0) {
                        GameObject sp = Instantiate(masks[i]);
                        // The copy is placed beside the original mask first so its 0.5 scale is
                        // taken in this effect's tile-sized space; SetParent keeps the world
                        // transform by default, so that size carries over when it moves under the
                        // piece.
                        sp.transform.SetParent(masks[i].transform.parent);
                        sp.transform.localScale = Vector3.one * 0.5f;
                        sp.transform.SetParent(current.transform);
                        sp.transform.localPosition = Vector3.zero;
                        sp.SetActive(true);
                        SpriteRenderer spriteRenderer = sp.GetComponentInChildren<SpriteRenderer>();
                        // The mask limits this renderer to its region, so the piece shows only
                        // that slice of the sprite.
                        spriteRenderer.sprite = sprite;
                        spriteRenderer.sortingOrder = 3;
                        spriteRenderer.sortingLayerID = SortingLayerHelper.GetID(SortingLayers.Blocks);
                    }
                    Pool[i][sprite].Add(current);
                }
                current.SetActive(true);
                pool.Add(current);
            }
        }

        for (int i = 0; i < pool.Count; i++) {
            pool[i].SetActive(false);
        }
    }

    /// <summary>
    /// Launches one piece per mask from this effect's position toward y = -10, reusing an inactive
    /// pooled piece where one exists and building the rest as Cache does.
    /// </summary>
    public void CreateSpinFallDown(Sprite sprite) {
        for (int i = 0; i < masks.Count; i++) {
            GameObject current = internalGet(sprite, i);
            if (current == null) {
                current = Instantiate(ReferanceHandler.instance.CurveSprite);
                CurveLerp curveLerp = current.GetComponent<CurveLerp>();
                // Equal start and end scale keep the piece at its prefab size along the curve.
                curveLerp.startScale = curveLerp.transform.localScale.x;
                curveLerp.endScale = curveLerp.transform.localScale.x;
                if (current.transform.childCount == 0) {
                    GameObject sp = Instantiate(masks[i]);
                    sp.transform.SetParent(masks[i].transform.parent);
                    sp.transform.localScale = Vector3.one * 0.5f;
                    sp.transform.SetParent(current.transform);
                    sp.transform.localPosition = Vector3.zero;
                    sp.SetActive(true);
                    SpriteRenderer spriteRenderer = sp.GetComponentInChildren<SpriteRenderer>();
                    spriteRenderer.sprite = sprite;
                    spriteRenderer.sortingOrder = 3;
                    spriteRenderer.sortingLayerID = SortingLayerHelper.GetID(SortingLayers.Blocks);
                }
                Pool[i][sprite].Add(current);
            }

            float horizontalDistance = 4;
            Vector3 targetPosition = transform.position;
            targetPosition.y = -10;
            // Spreads the targets over 4 units centred on the effect: with 3 masks, i = 0, 1, 2
            // give x offsets of -2, 0 and +2.
            targetPosition.x += horizontalDistance * (i / (float)(masks.Count - 1)) - horizontalDistance * 0.5f;
            current.transform.position = transform.position;
            current.GetComponent<CurveLerp>().Show(targetPosition, false);
        }
    }

    /// <summary>
    /// Returns the last inactive piece for this mask index and sprite, or null when every piece is
    /// active, adding empty Pool entries as needed.
    /// </summary>
    GameObject internalGet(Sprite sprite, int ii) {
        while (Pool.Count <= ii) {
            Pool.Add(new Dictionary<Sprite, List<GameObject>>());
        }
        if (!Pool[ii].ContainsKey(sprite)) {
            Pool[ii].Add(sprite, new List<GameObject>());
        }
        // Walks backwards so removing a destroyed entry does not shift the entries still to be
        // visited.
        for (int i = Pool[ii][sprite].Count - 1; i >= 0; i--) {
            if (Pool[ii][sprite][i] != null) {
                if (!Pool[ii][sprite][i].activeSelf) {
                    return Pool[ii][sprite][i];
                }
            }
            else {
                Pool[ii][sprite].Remove(Pool[ii][sprite][i]);
            }
        }
        return null;
    }

    /// <summary>
    /// Needs a readable template texture. A pixel with red above 0.5 starts a new shape only if no
    /// earlier flood fill has already cleared it.
    /// </summary>
    IEnumerator CreateMasks() {
        Color[] pixels = template.texture.GetPixels();
        int width = template.texture.width;
        int height = template.texture.height;
        List<BreakShape> shapes = new List<BreakShape>();
        for (int y = 0; y < height; y++) {
            for (int x = 0; x < width; x++) {
                int pi = x + y * width;
                if (pixels[pi].r > 0.5f) // we found pixel
                {
                    BreakShape shape = new BreakShape();
                    shapes.Add(shape);
                    InitShape(ref pixels, shape, x, y, width, height, 0);
                    pixels[pi] = new Color(0, 0, 0, 0);
                }
            }
        }

        for (int i = 0; i < shapes.Count; i++) {
            Texture2D texture = shapes[i].CreateTexture();
            // Centre pivot at 100 pixels per unit; every shape texture is 256 by 256 and keeps
            // template coordinates, so masks placed at local zero line up to rebuild the template
            // layout.
            Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), 100f);
            GameObject mask = new GameObject();
            SpriteMask m = mask.AddComponent<SpriteMask>();
            m.sprite = sprite;
            // The custom range limits the mask to Blocks renderers with sorting orders between 0
            // and 20, which includes the piece renderers at order 3.
            m.isCustomRangeActive = true;
            m.frontSortingLayerID = SortingLayerHelper.GetID(SortingLayers.Blocks);
            m.frontSortingOrder = 20;
            m.backSortingLayerID = SortingLayerHelper.GetID(SortingLayers.Blocks);
            m.backSortingOrder = 0;
            mask.transform.SetParent(transform);
            mask.transform.localPosition = Vector3.zero;

            GameObject visible = new GameObject();
            SpriteRenderer sp = visible.AddComponent<SpriteRenderer>();
            sp.sortingLayerID = SortingLayerHelper.GetID(SortingLayers.Blocks);
            sp.maskInteraction = SpriteMaskInteraction.VisibleInsideMask;
            sp.GetComponent<SpriteRenderer>().sprite = ReferanceHandler.instance.Items[0];
            visible.transform.SetParent(mask.transform);
            visible.transform.localPosition = Vector3.zero;
            masks.Add(mask);
        }
        // Scales the whole effect from the first mask's sprite, passing 1.5 to GraphicHelper.
        transform.localScale = GraphicHelper.GetScaleToTileSize(masks[0].GetComponent<SpriteMask>().sprite, 1.5f);
        yield return null;
    }

    /// <summary>
    /// Iterative flood fill with an explicit stack over the four side neighbours; each filled pixel
    /// is cleared in AllPixels so it joins only one shape. ttttt counts pops, including
    /// out-of-range ones, and the fill stops after 100000.
    /// </summary>
    void InitShape(ref Color[] AllPixels, BreakShape shape, int x, int y, int width, int height, int ttttt) {
        List<Vector2Int> pixels = new List<Vector2Int>();
        pixels.Add(new Vector2Int(x, y));
        while (pixels.Count > 0) {
            ttttt++;
            if (ttttt > 100000) {
                Debug.LogError("overflow");
                return;
            }

            Vector2Int p = pixels[pixels.Count - 1];
            pixels.RemoveAt(pixels.Count - 1);
            if (p.x < 0 || p.y < 0 || p.x >= width || p.y >= height) {
                continue;
            }
            int pi = p.x + p.y * width;

            if (AllPixels[pi].r > 0.5f) // we found pixel
            {
                // Each filled pixel pushes four neighbours, so a 10 by 10 region makes about 400
                // pops, well under the limit.
                shape.pixels.Add(new Vector2Int(p.x, p.y));
                AllPixels[pi] = new Color(0, 0, 0, 0);
                pixels.Add(new Vector2Int(p.x + 1, p.y));
                pixels.Add(new Vector2Int(p.x - 1, p.y));
                pixels.Add(new Vector2Int(p.x, p.y + 1));
                pixels.Add(new Vector2Int(p.x, p.y - 1));
            }
        }
    }
}

/// <summary>
/// Holds the template coordinates of one connected region.
/// </summary>
public class BreakShape {
    public int yStart = 0;
    public List<Vector2Int> pixels = new List<Vector2Int>();
    /// <summary>
    /// Builds a 256 by 256 texture that is clear everywhere except white at each stored pixel, at
    /// the coordinates that pixel had in the template.
    /// </summary>
    public Texture2D CreateTexture() {
        Texture2D texture = new Texture2D(256, 256);
        for (int x = 0; x < 256; x++) {
            for (int y = 0; y < 256; y++) {
                texture.SetPixel(x, y, new Color(0, 0, 0, 0));
            }
        }

        for (int i = 0; i < pixels.Count; i++) {
            texture.SetPixel(pixels[i].x, pixels[i].y, new Color(1, 1, 1, 1));
        }
        
        texture.Apply();
        return texture;
    }
}
}
