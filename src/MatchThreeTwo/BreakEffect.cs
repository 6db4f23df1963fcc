/*
 * Builds and pools a break effect made of sprite pieces. On the first Start, CreateMasks cuts the
 * template texture into connected regions. Each region becomes a SpriteMask with a child renderer.
 * Pieces are instantiated from ReferanceHandler.instance.CurveSprite, one per mask, and each shows
 * the given sprite through a copy of that mask. Pool keeps these pieces per mask index and per
 * sprite. Cache prewarms the pool, and CreateSpinFallDown launches one piece per mask along a
 * curve downward.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MatchThreeTwo
{
    public class BreakEffect : MonoBehaviour
    {
        public static BreakEffect instance;

        public Sprite template;

        /// <summary>
        /// One mask object per template region. When this list starts empty, CreateMasks fills it.
        /// </summary>
        public List<GameObject> masks = new List<GameObject>();

        /// <summary>
        /// Sprites already prewarmed by Cache, so each sprite is prewarmed only once.
        /// </summary>
        private List<Sprite> SpriteEffectsCreated = new List<Sprite>();
        /// <summary>
        /// Indexed by mask index first, then by sprite. Each list holds pieces active or inactive,
        /// and inactive ones are free for reuse.
        /// </summary>
        private List<Dictionary<Sprite, List<GameObject>>> Pool = new List<Dictionary<Sprite, List<GameObject>>>();

        void Start()
        {
            if (instance == null)
            {
                instance = this;
                if (masks.Count == 0)
                {
                    // The coroutine's only yield comes after all the masks are built.
                    // StartCoroutine therefore finishes the work before the next line deactivates
                    // the object.
                    StartCoroutine(CreateMasks());
                    gameObject.SetActive(false);
                }
            }
        }

        public void Cache(Sprite sprite)
        {
            if (SpriteEffectsCreated.Contains(sprite))
            {
                return;
            }
            SpriteEffectsCreated.Add(sprite);

            var created = new List<GameObject>();

            // Fifteen rounds over every mask. Each piece is activated as it is taken, so
            // internalGet won't hand it out again in this call. With 6 masks this makes 90 pieces.
            for (int X = 0; X < 15; X++)
            {
                for (int i = 0; i < masks.Count; i ++)
                {
                    var get = internalGet(sprite, i);
                    if (get == null)
                    {
                        get = Instantiate(ReferanceHandler.instance.CurveSprite);
                        var curveLerp = get.GetComponent<CurveLerp>();
                        // Start and end scale are the same, so the curve motion keeps the piece's
                        // size.
                        curveLerp.startScale = curveLerp.transform.localScale.x;
                        curveLerp.endScale = curveLerp.transform.localScale.x;

                        if (get.transform.childCount == 0)
                        {
                            var mask = Instantiate(masks[i]);
                            // The mask clone is first parented beside its source and set to half
                            // scale. Parenting it to the piece then keeps that world size, so it
                            // ends up half the source mask's size under this object's scale.
                            mask.transform.SetParent(masks[i].transform.parent);
                            mask.transform.localScale = Vector3.one / 2;
                            mask.transform.SetParent(get.transform);
                            mask.transform.localPosition = Vector3.zero;
                            mask.SetActive(true);
                            var spriteRenderer = mask.GetComponentInChildren<UnityEngine.SpriteRenderer>();
                            spriteRenderer.sprite = sprite;
                            // Order 3 lies inside the masks' front and back range of 0 to 20, so
                            // the mask clips this sprite.
                            spriteRenderer.sortingOrder = 3;
                            spriteRenderer.sortingLayerID = SortingLayerHelper.GetID(SYSTEM_SORTING_TYPE.UI);
                        }

                        // Registered so later calls can reuse this piece once it is inactive
                        // again.
                        Pool[i][sprite].Add(get);
                    }

                    get.SetActive(true);
                    created.Add(get);
                }
            }
            // Every piece goes back to the pool inactive.
            for (int i = 0; i < created.Count; i++)
            {
                created[i].SetActive(false);
            }
        }

        public void CreateSpinFallDown(Sprite sprite)
        {
            for (int i = 0; i < masks.Count; i++)
            {
                var get = internalGet(sprite, i);
                if (get == null)
                {
                    get = Instantiate(ReferanceHandler.instance.CurveSprite);
                    var curveLerp = get.GetComponent<CurveLerp>();
                    curveLerp.startScale = curveLerp.transform.localScale.x;
                    curveLerp.endScale = curveLerp.transform.localScale.x;

                    if (get.transform.childCount == 0)
                    {
                        var mask = Instantiate(masks[i]);
                        mask.transform.SetParent(masks[i].transform.parent);
                        mask.transform.localScale = Vector3.one / 2;
                        mask.transform.SetParent(get.transform);
                        mask.transform.localPosition = Vector3.zero;
                        mask.SetActive(true);
                        var spriteRenderer = mask.GetComponentInChildren<UnityEngine.SpriteRenderer>();
                        spriteRenderer.sprite = sprite;
                        spriteRenderer.sortingOrder = 3;
                        spriteRenderer.sortingLayerID = SortingLayerHelper.GetID(SYSTEM_SORTING_TYPE.UI);
                    }

                    Pool[i][sprite].Add(get);
                }
                // End points spread 4 units wide around this object's x at y = -10. With 5 masks
                // the offsets are -2, -1, 0, 1 and 2.
                var size = 4;
                var endPos = transform.position;
                endPos.y = -10;
                endPos.x += size * (i / (masks.Count - 1f)) - size * 0.5f;
                get.transform.position = transform.position;
                get.GetComponent<CurveLerp>().Show(endPos);
            }
        }

        /// <summary>
        /// Makes sure the slot for this mask index and sprite exists. It then scans from the end,
        /// dropping destroyed entries (Unity null), and returns the first inactive piece, or null
        /// if there is none.
        /// </summary>
        GameObject internalGet(Sprite sprite, int ii)
        {
            while (Pool.Count <= ii)
            {
                Pool.Add(new Dictionary<Sprite, List<GameObject>>());
            }

            if (!Pool[ii].ContainsKey(sprite))
            {
                Pool[ii].Add(sprite, new List<GameObject>());
            }

            // Walking backwards keeps a removal from skipping the next entry.
            for (int i = Pool[ii][sprite].Count - 1; i >= 0; i--)
            {
                if (Pool[ii][sprite][i] == null)
                {
                    Pool[ii][sprite].Remove(Pool[ii][sprite][i]);
                    continue;
                }
                if (!Pool[ii][sprite][i].activeSelf)
                {
                    return Pool[ii][sprite][i];
                }
            }

            return null;
        }

        IEnumerator CreateMasks()
        {
            // GetPixels is row-major from the bottom-left, so index X + Y * width addresses pixel
            // (X, Y).
            var pixels = template.texture.GetPixels();
            var width = template.texture.width;
            var height = template.texture.height;
            var shapes = new List<BreakShape>();
            for (int Y = 0; Y < height; Y++)
            {
                for (int X = 0; X < width; X++)
                {
                    var i = X + Y * width;
                    // Any unvisited pixel with red above 0.5 starts a new shape. InitShape clears
                    // the whole region, so the scan never starts that region again.
                    if (pixels[i].r > 0.5f)
                    {
                        var shape = new BreakShape();
                        shapes.Add(shape);
                        InitShape(ref pixels, shape, X, Y, width, height, 0);
                        pixels[i] = new Color(0, 0, 0, 0);
                    }
                }
            }

            for (int i = 0; i < shapes.Count; i++)
            {
                var texture = shapes[i].CreateTexture();
                // The pivot is centered at 100 pixels per unit, so the 256-pixel texture spans
                // 2.56 units.
                var sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), 100.0f);

                var go = new GameObject();
                var spriteMask = go.AddComponent<SpriteMask>();
                spriteMask.sprite = sprite;
                spriteMask.isCustomRangeActive = true;
                spriteMask.frontSortingLayerID = SortingLayerHelper.GetID(SYSTEM_SORTING_TYPE.UI);
                spriteMask.frontSortingOrder = 20;
                spriteMask.backSortingLayerID = SortingLayerHelper.GetID(SYSTEM_SORTING_TYPE.UI);
                spriteMask.backSortingOrder = 0;

                go.transform.SetParent(transform);
                go.transform.localPosition = Vector3.zero;

                var child = new GameObject();
                var spriteRender = child.AddComponent<SpriteRenderer>();
                spriteRender.sortingLayerID = SortingLayerHelper.GetID(SYSTEM_SORTING_TYPE.UI);
                // The child renderer shows only where its parent mask covers it.
                spriteRender.maskInteraction = SpriteMaskInteraction.VisibleInsideMask;
                spriteRender.GetComponent<SpriteRenderer>().sprite = ReferanceHandler.instance.Items[0];
                child.transform.SetParent(go.transform);
                child.transform.localPosition = Vector3.zero;

                masks.Add(go);
            }
            // Scales the whole effect from the first mask's sprite, which throws if the template
            // produced no shapes.
            transform.localScale = GraphicHelper.GetScaleToTileSize(masks[0].GetComponent<SpriteMask>().sprite, 1.5f);
            yield return null;
        }

        /// <summary>
        /// Iterative 4-connected flood fill using a list as a stack. Each pixel taken is recorded
        /// in the shape and cleared to transparent, so it can't be visited again. The caller's scan
        /// sees the cleared pixels too.
        /// </summary>
        void InitShape(ref Color[] AllPixels, BreakShape shape, int x, int y, int width, int height, int ttttt)
        {
            var stack = new List<Vector2Int>();

            stack.Add(new Vector2Int(x, y));

            while (stack.Count > 0)
            {
                ttttt++;
                // Stops after 100000 pops, counting out-of-bounds and already-cleared ones. The
                // shape then stays partial and an error is logged.
                if (ttttt > 100000)
                {
                    Debug.LogError("overflow");
                    return;
                }

                var current = stack[stack.Count - 1];
                stack.RemoveAt(stack.Count - 1);

                if (current.x < 0 || current.y < 0 || current.x >= width || current.y >= height)
                {
                    continue;
                }

                var i = current.x + current.y * width;
                if (AllPixels[i].r > 0.5f)
                {
                    shape.pixels.Add(new Vector2Int(current.x, current.y));
                    AllPixels[i] = new Color(0, 0, 0, 0);

                    stack.Add(new Vector2Int(current.x + 1, current.y));
                    stack.Add(new Vector2Int(current.x - 1, current.y));
                    stack.Add(new Vector2Int(current.x, current.y + 1));
                    stack.Add(new Vector2Int(current.x, current.y - 1));
                }
            }
        }
    }
}
