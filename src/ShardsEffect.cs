/*
 * Cuts a template image into shard masks and spawns one child sprite per shard. The first time in
 * the app domain, Awake's CreateMasks flood-fills each connected region whose red is above 0.5
 * into a static BreakShape list shared by all instances. Each instance then adds one child per
 * shape. The child gets its own material copy holding the shape's mask, plus a BreakShapeMonoData
 * with the shape's average UV.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShardsEffect : MonoBehaviour
{
    public Sprite template;
    public Material mat;
    static List<BreakShape> shapes;
    
    void Awake()
    {
        CreateMasks();
    }

    void CreateMasks()
    {
        if (shapes == null)
        {
            // GetPixels returns a copy, so clearing visited pixels leaves the template untouched;
            // the texture must be readable.
            Color[] AllPixels = template.texture.GetPixels();
            int width = template.texture.width;
            int height = template.texture.height;
            shapes = new List<BreakShape>();
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    int s = x + y * width;
                    if (AllPixels[s].r>0.5f)
                    {
                        // Mask size is fixed at 256 by 256, whatever the template's size.
                        var shape = new BreakShape(256, 256);
                        shapes.Add(shape);
                        InitShape(ref AllPixels, shape, x, y, width, height,0);
                    }
                }
            }

        }

        for (int i=0;i<shapes.Count;i++)
        {
            // GetTexture must run before avrageUVpos is read, because it computes that average;
            // textures are cached on the static shapes, so later instances reuse them.
            var tex = shapes[i].GetTexture();
            tex.name = i.ToString();
            var go = new GameObject(shapes[i].avrageUVpos.ToString());
            go.transform.SetParent(this.transform);
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
            var BreakShapeMonoDataObject = go.AddComponent<BreakShapeMonoData>();
            BreakShapeMonoDataObject.averageUV = shapes[i].avrageUVpos;
            var s = go.AddComponent<SpriteRenderer>();
            var m = new Material(mat);
            m.SetTexture("_MaskTex", tex);
            s.material = m;
            s.sortingOrder = 100;
        }

    }

    /// <summary>
    /// Iterative flood fill over four neighbours, using the list as a stack. Each taken pixel is
    /// cleared, so it is neither revisited nor seeded again by the outer scan. ttttt counts every
    /// pop, including out-of-bounds ones. With four pushes per pixel, the cap stops a region near
    /// 25000 pixels, logs, and keeps the partial shape.
    /// </summary>
    void InitShape(ref Color[] AllPixels, BreakShape shape, int x, int y, int width, int height,int ttttt)
    {
        List<Vector2Int> inds = new List<Vector2Int>();

        inds.Add(new Vector2Int(x,y));
        while (inds.Count>0)
        {
            ttttt++;
            if (ttttt>100000)
            {
                Debug.LogError("overflow");
                return;
            }
            Vector2Int curInd = inds[inds.Count-1];
            inds.RemoveAt(inds.Count - 1);

            if (curInd.x < 0 || curInd.y < 0 || curInd.x >= width || curInd.y >= height)
            {
            }
            else
            { 
                var curColorInd = curInd.x+ curInd.y * width;
                if (AllPixels[curColorInd].r > 0.5f)
                {
                    shape.pixels.Add(new Vector2Int(curInd.x, curInd.y));
                    AllPixels[curColorInd] = new Color(0,0,0,0);


                    inds.Add(new Vector2Int(curInd.x + 1, curInd.y));
                    inds.Add(new Vector2Int(curInd.x - 1, curInd.y));
                    
                    inds.Add(new Vector2Int(curInd.x, curInd.y + 1));
                    inds.Add(new Vector2Int(curInd.x, curInd.y - 1));
                }
            }
        }
    }

    public class BreakShape
    {
        public List<Vector2Int> pixels = new List<Vector2Int>();
        Texture2D tex;
        public Vector2 avrageUVpos;
        int h, w;


        public BreakShape(int h, int w)
        {
            this.h = h;
            this.w = w;
        }
        public Texture2D GetTexture()
        {
            if (tex == null)
            {
                tex = new Texture2D(w, h);
                for (int y = 0; y < h; y++)
                {
                    for (int x = 0; x < w; x++)
                    {
                        tex.SetPixel(x, y, new Color(0,0,0,0));
                    }

                }
                for (int i = 0; i < pixels.Count; i++)
                {
                    // In texture units, pixels (64, 128) and (192, 128) sum to (1, 1); dividing by
                    // two gives (0.5, 0.5).
                    avrageUVpos += new Vector2(pixels[i].x, pixels[i].y)/w;
                    tex.SetPixel(pixels[i].x, pixels[i].y, new Color(1, 1, 1, 1));
                }
                tex.Apply();
                avrageUVpos /= pixels.Count;

            }
            return tex;
        }
    }
}
