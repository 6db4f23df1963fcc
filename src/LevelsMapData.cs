/*
 * Loads the map JSON once into a lazily created shared instance and turns it into ready Unity
 * assets: a sprite for each numbered map tile, a list of button positions for each tile, button
 * sprites, and the object textures and animators named by the map objects. Callers pass a segment
 * index, which AdjustSegmant wraps into the 1-based string keys used by the JSON and every
 * dictionary. OnMapTileChange swaps a parent's background sprite and attaches a pooled container
 * of map objects for that segment, building it on first use. The constructor parses the JSON
 * before LoadAllAssets, because the tile loop counts the root entries.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;

public class LevelsMapData
{
    private static LevelsMapData instance;
    /// <summary>
    /// Parsed root whose entries are keyed "1" to "N", each holding a "Pos" list and a
    /// "map_objects" list.
    /// </summary>
    private JSONNode current;
    private Dictionary<string, Sprite> mapTexturesDic;
    private Dictionary<string, List<Vector3>> mapButtonPositionDic;
    private Dictionary<string, Sprite> texturesDic;
    private Dictionary<string, RuntimeAnimatorController> animatorDic;
    /// <summary>
    /// For each segment key, the object containers built for it; inactive ones are reused instead
    /// of being rebuilt.
    /// </summary>
    private Dictionary<string, List<GameObject>> mapObjectsParentDic;
    /// <summary>
    /// Order is on, off, then h1, h2, then level_on_1 upward; if on or off is missing the list
    /// starts at h1 instead.
    /// </summary>
    private List<Sprite> mapButtonSprites;
    public LevelsMapData()
    {
        mapTexturesDic = new Dictionary<string, Sprite>();
        mapButtonPositionDic = new Dictionary<string, List<Vector3>>();
        mapObjectsParentDic = new Dictionary<string, List<GameObject>>();
        texturesDic = new Dictionary<string, Sprite>();
        animatorDic = new Dictionary<string, RuntimeAnimatorController>();
        // Must run before LoadAllAssets, which reads current.Count and each tile's entries.
        TextAsset t = LevelsMapCreator.GetResource("MapAssets/json") as TextAsset;
        current = JSONNode.Parse(t.text);
        LoadAllAssets();
    }

    /// <summary>
    /// Creates the instance on the first call only, so every asset loads once and later calls share
    /// the same dictionaries.
    /// </summary>
    public static LevelsMapData GetData()
    {
        if (instance == null)
        {
            instance = new LevelsMapData();
        }
        return instance;
    }

    private void LoadAllAssets()
    {
        //Load Button Sprites
        mapButtonSprites = new List<Sprite>();
        Texture2D[] buttonsTextures = new Texture2D[2];
        buttonsTextures[0] = LevelsMapCreator.GetResource("MapAssets/objects_sprites_in_maps/level_on") as Texture2D; 
        buttonsTextures[1] = LevelsMapCreator.GetResource("MapAssets/objects_sprites_in_maps/level_off") as Texture2D; 
        // If either texture is missing the list stays empty, and any later sprites move down to
        // index 0.
        if (buttonsTextures[0] != null && buttonsTextures[1] != null)
        {
            Sprite[] buttonSprites = new Sprite[2];
            buttonSprites[0] = Sprite.Create(buttonsTextures[0], new Rect(0, 0, buttonsTextures[0].width, buttonsTextures[0].height), new Vector2(0f, 0f));
            buttonSprites[1] = Sprite.Create(buttonsTextures[1], new Rect(0, 0, buttonsTextures[1].width, buttonsTextures[1].height), new Vector2(0f, 0f));
            mapButtonSprites = new List<Sprite>(buttonSprites);
        }

        Texture2D ttt = LevelsMapCreator.GetResource("MapAssets/objects_sprites_in_maps/level_on_h1") as Texture2D; 
        if (ttt != null)
        {
            Sprite sp = Sprite.Create(ttt, new Rect(0, 0, ttt.width, ttt.height), new Vector2(0f, 0f));
            mapButtonSprites.Add(sp);
            ttt = LevelsMapCreator.GetResource("MapAssets/objects_sprites_in_maps/level_on_h2") as Texture2D; 
            sp = Sprite.Create(ttt, new Rect(0, 0, ttt.width, ttt.height), new Vector2(0f, 0f));
            mapButtonSprites.Add(sp);
            // Numbering starts at 1 and stops at the first missing name, so level_on_1 to
            // level_on_3 with no level_on_4 adds three sprites.
            int counter = 1;
            ttt = LevelsMapCreator.GetResource("MapAssets/objects_sprites_in_maps/level_on_1") as Texture2D; 
            while (ttt != null)
            {
                sp = Sprite.Create(ttt, new Rect(0, 0, ttt.width, ttt.height), new Vector2(0f, 0f));
                mapButtonSprites.Add(sp);
                counter++;
                ttt = LevelsMapCreator.GetResource("MapAssets/objects_sprites_in_maps/level_on_" + counter) as Texture2D; 
            }
        }
        //Load Meta Data
        TextAsset meta = LevelsMapCreator.GetResource("MapAssets/objects_sprites_in_maps/meta") as TextAsset;
        if (meta != null)
        {
            // When the meta asset is missing this stays null, and GetMeta returns null.
            metaDataJson = JSONNode.Parse(meta.text).AsObject;
        }
        //Load Map Tiles    
        List<string> texturesNamesList = new List<string>();
        List<string> animatorNamesList = new List<string>();
        // Tiles are read as keys 1 through Count, so the JSON keys and the map_sprites file names
        // must both run without gaps.
        for (int u = 1; u <= current.Count; u++)
        {
            //Map Tiles
            Texture2D texture = LevelsMapCreator.GetResource("MapAssets/map_sprites/" + u) as Texture2D;
            Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0f, 0f));
            mapTexturesDic.Add(u.ToString(), sprite);
            //Map Buttons
            List<Vector3> tempv = new List<Vector3>();
            for (int e = 1; e <= current[u.ToString()]["Pos"].Count; e++)
            {
                // Invariant culture makes a stored "1.5" parse as 1.5 whatever the device locale
                // is.
                tempv.Add(new Vector3(float.Parse(current[u.ToString()]["Pos"][e.ToString()]["x"], CultureInfo.InvariantCulture), float.Parse(current[u.ToString()]["Pos"][e.ToString()]["y"], CultureInfo.InvariantCulture), float.Parse(current[u.ToString()]["Pos"][e.ToString()]["z"], CultureInfo.InvariantCulture)));
            }
            mapButtonPositionDic.Add(u.ToString(), tempv);
            //Map Objects
            JSONClass objects = current[u.ToString()]["map_objects"].AsObject;
            // Map objects are keyed from "0", unlike the "Pos" entries, which start at "1".
            for (int e = 0; e < objects.Count; e++)
            {
                // The helper appends texture and animator names to the two lists; the third list
                // is thrown away.
                LevelsMapCreator.InjectAssetsPopulateObjectsSprite(texturesNamesList, animatorNamesList, new List<string>(), objects[e.ToString()].AsObject);
            }
        }
        //Load Objects Textures
        for (int l = 0; l < texturesNamesList.Count; l++)
        {
            Texture2D texture = LevelsMapCreator.GetResource("MapAssets/objects_sprites_in_maps/" + texturesNamesList[l]) as Texture2D;
            Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0f, 0f));
            // Dictionary.Add throws if the same name appears twice in the list.
            texturesDic.Add(texturesNamesList[l], sprite);
        }
        for (int l = 0; l < animatorNamesList.Count; l++)
        {
            animatorDic.Add(animatorNamesList[l], LevelsMapCreator.GetResource("MapAssets/objects_sprites_in_maps/" + animatorNamesList[l]) as RuntimeAnimatorController);
        }
    }

    /// <summary>
    /// Maps any index onto a 1-based tile key. With 4 tiles: -1 becomes 3, giving key 4; 5 becomes
    /// 5 % 4 = 1, giving key 2; 2 gives key 3. Every negative value maps to the last tile.
    /// </summary>
    private int AdjustSegmant(int segmant)
    {
        segmant = segmant < 0 ? mapTexturesDic.Count - 1 : segmant;
        segmant = segmant >= mapTexturesDic.Count ? segmant % mapTexturesDic.Count : segmant;
        segmant++;
        return segmant;
    }

    private Sprite GetSpriteBySegmant(int segmant)
    {
        return mapTexturesDic[(AdjustSegmant(segmant)).ToString()];
    }

    public List<Vector3> GetButtonsPositionBySegmant(int segmant)
    {
        return mapButtonPositionDic[(AdjustSegmant(segmant)).ToString()];
    }

    /// <summary>
    /// Returns false only when the background already shows this segment's sprite and there is more
    /// than one tile. Otherwise it returns true, either after swapping in the sprite and object
    /// container or when the only tile is already shown.
    /// </summary>
    public bool OnMapTileChange(Transform parent, int segmant)
    {
        if (!mapObjectsParentDic.ContainsKey((AdjustSegmant(segmant)).ToString()))
        {
            // Creates the pool list first, because the lookups below index it directly.
            mapObjectsParentDic.Add((AdjustSegmant(segmant)).ToString(), new List<GameObject>());
        }
        Image backImage = parent.Find("Canvas").Find("map_graphic").GetComponent<Image>();
        Sprite levelSprite = GetSpriteBySegmant(segmant);
        // With a single tile every segment maps to the same sprite, so this counts as already in
        // place.
        if (mapTexturesDic.Count == 1 && backImage.sprite == levelSprite)
        {
            return true;
        }
        if (backImage.sprite == levelSprite)
        {
            return false;
        }
        backImage.sprite = levelSprite;

        Transform localOldRectTransform = parent.Find("map_objects_parent");
        if (localOldRectTransform != null)
        {
            // Detaching and deactivating the current container leaves it in its own segment's
            // pool, ready to be picked up again.
            localOldRectTransform.SetParent(null);
            localOldRectTransform.gameObject.SetActive(false);
        }
        RectTransform localRectTransform = null;
        // Walking backwards lets RemoveAt drop destroyed objects, which compare equal to null in
        // Unity, without skipping entries. The inactive container kept is the one at the lowest
        // index.
        for (int i = mapObjectsParentDic[(AdjustSegmant(segmant)).ToString()].Count - 1; i >= 0; i--)
        {
            if (mapObjectsParentDic[(AdjustSegmant(segmant)).ToString()][i] == null)
            {
                mapObjectsParentDic[(AdjustSegmant(segmant)).ToString()].RemoveAt(i);
            }
            else if (!mapObjectsParentDic[(AdjustSegmant(segmant)).ToString()][i].gameObject.activeSelf)
            {
                localRectTransform = mapObjectsParentDic[(AdjustSegmant(segmant)).ToString()][i].GetComponent<RectTransform>();
            }
        }

        if (localRectTransform == null)
        {
            // No reusable container exists, so a new one is sized to the background and filled
            // from this segment's JSON objects.
            localRectTransform = (new GameObject("map_objects_parent", typeof(RectTransform))).GetComponent<RectTransform>();
            mapObjectsParentDic[(AdjustSegmant(segmant)).ToString()].Add(localRectTransform.gameObject);
            localRectTransform.sizeDelta = backImage.rectTransform.sizeDelta;
            JSONClass objects = current[(AdjustSegmant(segmant)).ToString()]["map_objects"].AsObject;
            for (int e = 0; e < objects.Count; e++)
            {
                LevelsMapCreator.CreateMapObjectsWithJson(localRectTransform, objects[e.ToString()].AsObject, null);
            }
        }

        localRectTransform.SetParent(parent);
        localRectTransform.transform.localScale = Vector3.one;
        localRectTransform.localPosition = Vector3.zero;
        localRectTransform.gameObject.SetActive(true);
        // Placing the container at index 1 puts it directly after the parent's first child in UI
        // draw order.
        localRectTransform.SetSiblingIndex(1);
        return true;
    }

    private JSONClass metaDataJson;
    public JSONClass GetMeta()
    {
        return metaDataJson;
    }
    /// <summary>
    /// buttonActive: true returns button on sprite
    /// buttonActive: false returns button off sprite
    /// </summary>
    public Sprite GetButtonSprite(bool buttonActive)
    {
        if (mapButtonSprites == null)
        {
            return null;
        }
        // Index 0 is the on sprite and index 1 is the off sprite.
        return buttonActive ? mapButtonSprites[0] : mapButtonSprites[1];
    }
    public Sprite GetButtonSprite(int id)
    {
        // An id past the end returns null rather than throwing; when on and off both loaded, id 2
        // is h1.
        if (mapButtonSprites == null || mapButtonSprites.Count <= id)
        {
            return null;
        }
        return mapButtonSprites[id];
    }

    public static void BeforeSceneChange()
    {
    }
}
