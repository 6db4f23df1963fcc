/*
 * Saves and rebuilds a "levels map", a tree of UI objects under a "Parent - Map" object on the
 * Canvas, as SimpleJSON data. Save recreates the map's folder under the project root path, copies
 * Resources/MapAssets into it, and writes json.txt from the live hierarchy. The instance Load
 * clears the view at once, then queues three steps that Update runs one per frame through the
 * static instance. Those steps are InjectAssets (rebuild Resources/MapAssets from the saved folder
 * and parse the JSON), the import-settings step, and JsonToView. JSON keys are index strings: maps
 * and Pos markers count from "1", while map_objects, childs, clips and scripts count from "0".
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using SimpleJSON;
using System;
using System.Globalization;
using UnityEngine.UI;


public class LevelsMapCreator : MonoBehaviour
{
    /// <summary>
    /// Set in OnEnable, so the most recently enabled creator is the one whose queue the static
    /// EditorUpdate drains.
    /// </summary>
    static LevelsMapCreator instance;



    public UnityEngine.Sprite buttonSprite;
    public int MapID;


    /// <summary>
    /// Parsed map data. It is written by the first queued Load step and read by the later ones, and
    /// it stays null when the map folder is missing.
    /// </summary>
    JSONNode current;

    /// <summary>
    /// Steps queued by Load. Update runs at most one per frame, so each step happens on its own
    /// frame, in the order it was queued.
    /// </summary>
    Queue<Action> ActionsQueue = new Queue<Action>();

    /// <summary>
    /// Cache keyed by Resources path. InjectAssets resets it to null so textures from a previously
    /// loaded map are not reused.
    /// </summary>
    static Dictionary<string, System.Object> cachedResources;
    /// <summary>
    /// Lazily creates the cache. An entry that is missing or null is loaded again, so an earlier
    /// failed Resources.Load is retried on the next call instead of being cached for good.
    /// </summary>
    public static System.Object GetResource(string path)
    {
        if (cachedResources == null)
        {
            cachedResources = new Dictionary<string, System.Object>();
        }
        if (!cachedResources.ContainsKey(path) || cachedResources[path] == null)
        {
            cachedResources[path] = Resources.Load(path);
        }
        return cachedResources[path];
    }


  
    void OnEnable()
    {
        instance = this;
    }
    /// <summary>
    /// Runs only the front action per call. If no instance exists or the queue is empty, nothing
    /// happens.
    /// </summary>
    static void EditorUpdate()
    {
        if (instance != null && instance.ActionsQueue.Count > 0)
            instance.ActionsQueue.Dequeue()();
    }
    void Update()
    {
        EditorUpdate();
    }

    /// <summary>
    /// Saves to levels_map_data/&lt;MapID&gt;/ under the project root. The folder is deleted first,
    /// so files from an earlier save of the same id do not survive. The copied assets are whatever
    /// Resources/MapAssets currently holds, which is normally what the last InjectAssets placed
    /// there.
    /// </summary>
    public void Save()
    {
        string rootPath = SaveAndReadFromFile.GetRootProjectPath() + "levels_map_data/" + MapID + "/";

        if (Directory.Exists(rootPath))
        {
            Directory.Delete(rootPath, true);
        }

        DirectoryInfo mapFolders = Directory.CreateDirectory(rootPath);


        DirectoryInfo assetsFolders = new DirectoryInfo(Application.dataPath + "/Resources/MapAssets/");
        CopyFilesRecursively(assetsFolders, mapFolders);


        string json = ViewToJson().ToString();
        File.WriteAllText(rootPath + "json.txt", json);
    }
    /// <summary>
    /// Copies depth first: each subfolder is created in the target and filled before this folder's
    /// own files are copied. Any file whose name contains ".meta" is skipped, so Unity's metadata
    /// files are not carried into the saved map.
    /// </summary>
    private void CopyFilesRecursively(DirectoryInfo source, DirectoryInfo target)
    {
        foreach (DirectoryInfo dir in source.GetDirectories())
        {
            CopyFilesRecursively(dir, target.CreateSubdirectory(dir.Name));
        }
        foreach (FileInfo file in source.GetFiles())
        {
            if (!file.Name.Contains(".meta"))
            {
                file.CopyTo(Path.Combine(target.FullName, file.Name));
            }
        }
    }



    /// <summary>
    /// Runs both asset steps right away, with no view building and no frame queue.
    /// </summary>
    public static void Load(int id)
    {
        JSONNode currentL = InjectAssets(id);
        SetAssetsImportSettings(currentL);
    }
    /// <summary>
    /// ClearView runs immediately. The queued steps then run over the next three frames, in order,
    /// since both later steps read current, which the first step sets.
    /// </summary>
    public void Load()
    {
        ClearView();
        ActionsQueue.Enqueue(delegate
        {
            current = InjectAssets(MapID);
        });
        ActionsQueue.Enqueue(delegate
        {
            SetAssetsImportSettings(current);
        });
        ActionsQueue.Enqueue(delegate
        {
            JsonToView();
        });
    }
    /// <summary>
    /// Clears the cache, then deletes and recreates Resources/MapAssets with its two subfolders
    /// before checking that the map exists. A missing id therefore still leaves an empty MapAssets
    /// folder behind and returns null.
    /// </summary>
    static JSONNode InjectAssets(int mapID)
    {
        cachedResources = null;

        if (Directory.Exists(Application.dataPath + "/Resources/MapAssets"))
        {
            Directory.Delete(Application.dataPath + "/Resources/MapAssets", true);
        }


        Directory.CreateDirectory(Application.dataPath + "/Resources/MapAssets");
        Directory.CreateDirectory(Application.dataPath + "/Resources/MapAssets/map_sprites");
        Directory.CreateDirectory(Application.dataPath + "/Resources/MapAssets/objects_sprites_in_maps");
        string rootPath = SaveAndReadFromFile.GetRootProjectPath() + "levels_map_data/" + mapID + "/";
        string theAssetsPath = rootPath + "objects_sprites_in_maps/";
        JSONNode data = null;

        if (!Directory.Exists(rootPath))
        {
            Debug.LogError("levels map with id " + mapID + " doesnt exist");
            return null;
        }
        else
        {
            // This branch handles the pair of static level button images.
            if (File.Exists(theAssetsPath + "level_off.png"))
            {
                // if no clip
                File.Copy(theAssetsPath + "level_off.png", Application.dataPath + "/Resources/MapAssets/objects_sprites_in_maps/level_off.png");
                File.Copy(theAssetsPath + "level_on.png", Application.dataPath + "/Resources/MapAssets/objects_sprites_in_maps/level_on.png");
            }
            // This branch handles the animated form. level_on_1, level_on_2 and so on are copied
            // until the first missing index: with files 1 to 3 present and 4 absent, three frames
            // are copied. The h1/h2 images and meta.txt are copied after the frames.
            if (File.Exists(theAssetsPath + "level_on_1.png"))//there is clip
            {
                for (int i = 1; File.Exists(theAssetsPath + "level_on_" + i + ".png"); i++)
                {
                    File.Copy(theAssetsPath + "level_on_" + i + ".png", Application.dataPath + "/Resources/MapAssets/objects_sprites_in_maps/level_on_" + i + ".png");
                }
                File.Copy(theAssetsPath + "level_on_h1.png", Application.dataPath + "/Resources/MapAssets/objects_sprites_in_maps/level_on_h1.png");
                File.Copy(theAssetsPath + "level_on_h2.png", Application.dataPath + "/Resources/MapAssets/objects_sprites_in_maps/level_on_h2.png");

                File.Copy(theAssetsPath + "meta.txt", Application.dataPath + "/Resources/MapAssets/objects_sprites_in_maps/meta.txt");
            }


            string rootData = rootPath + "json.txt";
            string unityFile = Application.dataPath + "/Resources/MapAssets/json.txt";
            // The JSON is copied into Resources first and then parsed from that copy.
            File.Copy(rootData, unityFile);

            string s = File.ReadAllText(unityFile);

            data = JSONNode.Parse(s);

            List<string> map_objects_sprites_list = new List<string>();
            List<string> animator_list = new List<string>();
            List<string> clips_list = new List<string>();

            //add map sprites
            for (int i = 1; i <= data.Count; i++)
            {
                //add map sprite (img)
                string tpath = SaveAndReadFromFile.GetRootProjectPath() + "levels_map_data/" + mapID + "/" + "map_sprites/" + i + ".png";
                // Each top-level key "1" to data.Count is one map, and its background image is
                // map_sprites/<key>.png.
                string unityPath = Application.dataPath + "/Resources/MapAssets/map_sprites/" + i + ".png";
                File.Copy(tpath, unityPath);

                //get list of maps refrences and injection
                JSONClass map_objects = data[i.ToString()]["map_objects"].AsObject;
                // A map's objects are keyed "0" to Count-1. Each one is walked recursively to
                // collect the sprite and clip names it needs.
                for (int j = 0; j < map_objects.Count; j++)
                {
                    InjectAssetsPopulateObjectsSprite(map_objects_sprites_list, animator_list, clips_list, map_objects[j.ToString()].AsObject);
                }
            }

            //copy all objects sprite (img)
            for (int i = 0; i < map_objects_sprites_list.Count; i++)
            {
                // Names were de-duplicated when collected, so each file is copied once into the
                // freshly emptied folder, where File.Copy would not overwrite an existing file.
                string tpath = SaveAndReadFromFile.GetRootProjectPath() + "levels_map_data/" + mapID + "/" + "objects_sprites_in_maps/" + map_objects_sprites_list[i] + ".png";
                string unityPath = Application.dataPath + "/Resources/MapAssets/objects_sprites_in_maps/" + map_objects_sprites_list[i] + ".png";
                File.Copy(tpath, unityPath);
            }
            //copy animators
            for (int i = 0; i < animator_list.Count; i++)
            {
                string tpath = SaveAndReadFromFile.GetRootProjectPath() + "levels_map_data/" + mapID + "/" + "objects_sprites_in_maps/" + animator_list[i] + ".controller";
                string unityPath = Application.dataPath + "/Resources/MapAssets/objects_sprites_in_maps/" + animator_list[i] + ".controller";
                File.Copy(tpath, unityPath);
            }
            //copy clips
            for (int i = 0; i < clips_list.Count; i++)
            {
                // Clip names are stored without an extension, so ".anim" is added here.
                string tpath = SaveAndReadFromFile.GetRootProjectPath() + "levels_map_data/" + mapID + "/" + "objects_sprites_in_maps/" + clips_list[i] + ".anim";
                string unityPath = Application.dataPath + "/Resources/MapAssets/objects_sprites_in_maps/" + clips_list[i] + ".anim";
                File.Copy(tpath, unityPath);
            }
        }


        return data;
    }
    /// <summary>
    /// Walks one saved map object and all of its "childs" (keyed "0", "1", ...) depth first. It
    /// adds each sprite and clip name to the shared lists only if the name is not already there.
    /// </summary>
    public static void InjectAssetsPopulateObjectsSprite
        (
        List<string> map_objects_sprites_list,
        List<string> animator_list,
        List<string> clips_list,
        JSONClass data
        )
    {
        //add sprite
        string sprite_name = data["sprite_name"].Value;
        // "null" is the literal string that PopulateJsonWithMapObjectData writes for objects
        // without an Image, so those objects need no sprite file.
        if (sprite_name != "null" && !map_objects_sprites_list.Contains(sprite_name))
        {
            map_objects_sprites_list.Add(sprite_name);
        }

        //add clips
        JSONClass clips = data["animator_clips"].AsObject;
        for (int i = 0; i < clips.Count; i++)
        {
            string clip_name = clips[i].Value;
            if (clip_name != "null" && !clips_list.Contains(clip_name))
            {
                clips_list.Add(clip_name);
            }
        }

        //inject childs
        for (int i = 0; i < data["childs"].Count; i++)
        {
            InjectAssetsPopulateObjectsSprite(
           map_objects_sprites_list,
          animator_list,
          clips_list,
          data["childs"][i.ToString()].AsObject);
        }
    }

    static void SetAssetsImportSettings(JSONNode currentL)
    {
    }


    /// <summary>
    /// Replaces the "Parent - Map" root with a fresh, empty one under the Canvas. The new root is
    /// 100x100, unscaled and centred on the Canvas.
    /// </summary>
    void ClearView()
    {
        DestroyImmediate(GameObject.Find("Parent - Map"));

        RectTransform canvas = GameObject.Find("Canvas").GetComponent<RectTransform>();
        RectTransform p = new GameObject("Parent - Map", typeof(RectTransform)).GetComponent<RectTransform>();
        p.SetParent(canvas);
        p.sizeDelta = new Vector3(100, 100);
        p.localScale = Vector3.one;
        p.localPosition = Vector3.zero;
    }

    /// <summary>
    /// Builds one child view per map under "Parent - Map", named "1", "2" and so on, which is the
    /// naming ViewToJson looks up. Nothing is built when the asset injection returned no data.
    /// </summary>
    void JsonToView()
    {
        if (current == null)
        {
            return;
        }

        RectTransform canvas = GameObject.Find("Canvas").GetComponent<RectTransform>();
        // Each map has the canvas width and a 1.6 height ratio. For a canvas 1080 wide: 1600 *
        // 1080 / 1000 = 1728 high.
        Vector2 childWidth = new Vector2(canvas.sizeDelta.x, 1600 * (canvas.sizeDelta.x / 1000.0f));


        Transform parent = GameObject.Find("Parent - Map").transform;
        for (int index = 1; index <= current.Count; index++)
        {
            RectTransform view = new GameObject(index.ToString(), typeof(RectTransform)).GetComponent<RectTransform>();
            view.SetParent(parent);
            view.sizeDelta = childWidth;
            view.localScale = Vector3.one;
            // Maps are stacked upward by one height each. With a height of 1728, map 1 sits at y
            // 0, map 2 at 1728 and map 3 at 3456.
            view.localPosition = new Vector3(0, childWidth.y * (index - 1));


            RectTransform map_graphic = new GameObject("map_graphic", typeof(RectTransform), typeof(CanvasRenderer), typeof(Image)).GetComponent<RectTransform>();
            map_graphic.SetParent(view);
            map_graphic.sizeDelta = childWidth;
            map_graphic.localScale = Vector3.one;
            map_graphic.localPosition = Vector3.zero;

            // Resources paths take no file extension, so "MapAssets/map_sprites/2" loads the
            // map_sprites/2.png copied by InjectAssets.
            Texture2D g = GetResource("MapAssets/map_sprites/" + index) as Texture2D;

            // The sprite spans the whole texture, with its pivot at the bottom-left corner.
            map_graphic.GetComponent<Image>().sprite = Sprite.Create(g, new Rect(0f, 0f, g.width, g.height), new Vector2(0.0f, 0f));



            //load pos
            for (int index2 = 1; index2 <= current[index.ToString()]["Pos"].Count; index2++)
            {
                // Markers must be named Pos1, Pos2 and so on, because ViewToJson reads them back
                // by these names and stops at the first gap.
                RectTransform pos = new GameObject("Pos" + index2, typeof(RectTransform), typeof(CanvasRenderer), typeof(Image)).GetComponent<RectTransform>();
                pos.SetParent(view);
                pos.sizeDelta = new Vector3(100, 100);
                pos.localScale = Vector3.one;
                pos.localPosition = new Vector3(float.Parse(current[index.ToString()]["Pos"][index2.ToString()]["x"], CultureInfo.InvariantCulture), float.Parse(current[index.ToString()]["Pos"][index2.ToString()]["y"], CultureInfo.InvariantCulture), float.Parse(current[index.ToString()]["Pos"][index2.ToString()]["z"], CultureInfo.InvariantCulture));
                pos.GetComponent<Image>().sprite = buttonSprite;// since there is no button pics
            }

            //load map objects tree
            RectTransform map_objects = new GameObject("map_objects", typeof(RectTransform)).GetComponent<RectTransform>();
            map_objects.SetParent(view);
            map_objects.sizeDelta = childWidth;
            map_objects.localScale = Vector3.one;
            map_objects.localPosition = Vector3.zero;

            var map_objectsData = current[index.ToString()]["map_objects"].AsObject;
            for (int i = 0; i < map_objectsData.Count; i++)
            {
                CreateMapObjectsWithJson(
                    map_objects,
                    map_objectsData[i.ToString()].AsObject
                    );
            }
        }



    }

    /// <summary>
    /// Builds one saved object and its subtree in two passes. The outermost call, passed no list,
    /// creates the list that all recursive calls share. Adding custom scripts is deferred to that
    /// list, so every object in the tree exists before any script is attached.
    /// </summary>
    public static void CreateMapObjectsWithJson(
        Transform parent,
        JSONClass json,
        List<Action> onFinishCreate = null
        )
    {
        bool createList = onFinishCreate == null;
        if (createList)
        {
            onFinishCreate = new List<Action>();
        }



        // An object saved with sprite_name "null" gets only a RectTransform. Any other name gets a
        // CanvasRenderer and an Image as well.
        bool hasSprite = json["sprite_name"].Value != "null";
        RectTransform map_object = null;
        if (hasSprite)
        {
            map_object = new GameObject(json["name"], typeof(RectTransform),
              typeof(CanvasRenderer),
              typeof(Image)).GetComponent<RectTransform>();
        }
        else
        {
            map_object = new GameObject(json["name"], typeof(RectTransform)).GetComponent<RectTransform>();
        }




        // The object is parented first, so the size, scale, rotation and position below are
        // applied relative to its parent.
        map_object.SetParent(parent);
        map_object.sizeDelta = new Vector2(float.Parse(json["sizeDelta"]["x"].Value, CultureInfo.InvariantCulture), float.Parse(json["sizeDelta"]["y"].Value, CultureInfo.InvariantCulture));
        map_object.localScale = new Vector3(float.Parse(json["scale"]["x"].Value, CultureInfo.InvariantCulture), float.Parse(json["scale"]["y"].Value, CultureInfo.InvariantCulture), float.Parse(json["scale"]["z"].Value, CultureInfo.InvariantCulture));
        map_object.localEulerAngles = new Vector3(float.Parse(json["rotation"]["x"].Value, CultureInfo.InvariantCulture), float.Parse(json["rotation"]["y"].Value, CultureInfo.InvariantCulture), float.Parse(json["rotation"]["z"].Value, CultureInfo.InvariantCulture));
        map_object.localPosition = new Vector3(float.Parse(json["position"]["x"].Value, CultureInfo.InvariantCulture), float.Parse(json["position"]["y"].Value, CultureInfo.InvariantCulture), float.Parse(json["position"]["z"].Value, CultureInfo.InvariantCulture));

        if (hasSprite)
        {
            // The sprite name is used as a Resources path under objects_sprites_in_maps, again
            // without an extension.
            Texture2D g = GetResource("MapAssets/objects_sprites_in_maps/" + json["sprite_name"].Value) as Texture2D;

            map_object.GetComponent<Image>().sprite =
                Sprite.Create(g, new Rect(0f, 0f, g.width, g.height), new Vector2(0.0f, 0.0f));

            // Map images do not take raycasts, so they do not block UI clicks.
            map_object.GetComponent<Image>().raycastTarget = false;
        }

        //add scripts
        for (int i = 0; i < json["custom_scripts"].Count; i++)//to be at end
        {
            // The loop variable is copied for each iteration. A C# for loop shares one variable
            // across all closures, so without the copy every deferred action would read the final
            // value of i.
            int currentI = i;
            onFinishCreate.Add(delegate
            {
                string scriptname = json["custom_scripts"][currentI.ToString()]["script_type_name"].Value;
                // The type is looked up by the name saved from GetType().ToString() in
                // PopulateJsonWithMapObjectData.
                System.Type t = System.Type.GetType(scriptname);
                var n = map_object.gameObject.AddComponent(t) as MapObjectDataInjection;

                n.SetData(json["custom_scripts"][currentI.ToString()]["script_data"].Value);




                // An Animation component is added only when the script reports at least one clip.
                if (n.GetClips().Length > 0)
                {
                    map_object.gameObject.AddComponent<Animation>();

                }

            });
        }


        //inject childs
        for (int i = 0; i < json["childs"].Count; i++)
        {
            // Children share the same list, so their scripts are also deferred until the whole
            // tree has been built.
            CreateMapObjectsWithJson(map_object, json["childs"][i.ToString()].AsObject, onFinishCreate);
        }

        // Only the call that created the list runs it. Actions run in the order they were added,
        // so a parent's scripts come before its children's.
        if (createList)
        {
            //at end create second pass
            for (int i = 0; i < onFinishCreate.Count; i++)
            {
                onFinishCreate[i]();
            }
        }
    }



    /// <summary>
    /// Assumes the map views under "Parent - Map" are named "1" to childCount, as JsonToView
    /// creates them. Each view must also contain a "map_objects" child.
    /// </summary>
    JSONClass ViewToJson()
    {
        JSONClass js = new JSONClass();
        Transform p = GameObject.Find("Parent - Map").transform;
        for (int index = 1; index <= p.childCount; index++)
        {
            Transform view = p.Find(index.ToString());
            js.Add(index.ToString(), new JSONClass());

            //save points
            js[index.ToString()].Add("Pos", new JSONClass());
            // Reads markers Pos1, Pos2 and so on until the first missing one, and keys them from
            // "1" to mirror the loading code.
            for (int index2 = 1; view.Find("Pos" + index2) != null; index2++)
            {
                js[index.ToString()]["Pos"].Add(index2.ToString(), new JSONClass());
                js[index.ToString()]["Pos"][index2.ToString()].Add("x", view.Find("Pos" + index2).localPosition.x.ToString());
                js[index.ToString()]["Pos"][index2.ToString()].Add("y", view.Find("Pos" + index2).localPosition.y.ToString());
                js[index.ToString()]["Pos"][index2.ToString()].Add("z", view.Find("Pos" + index2).localPosition.z.ToString());
            }


            //save map object tree
            Transform mapObjects = view.Find("map_objects");
            // Top-level objects are keyed "0", "1" and so on in sibling order, by
            // PopulateJsonWithMapObjectData.
            JSONClass map_objectsData = new JSONClass();

            for (int i = 0; i < mapObjects.childCount; i++)
            {
                Transform child = mapObjects.GetChild(i);
                PopulateJsonWithMapObjectData(child, map_objectsData);
            }

            js[index.ToString()].Add("map_objects", map_objectsData);
        }

        return js;
    }
    /// <summary>
    /// Serializes one transform's local position, Euler rotation, scale and sizeDelta as strings.
    /// It also saves the name, sprite, clips and custom scripts, then recurses into the children.
    /// </summary>
    void PopulateJsonWithMapObjectData(Transform tran, JSONClass json)
    {
        JSONClass n = new JSONClass();



        n.Add("position", new JSONClass());
        n["position"].Add("x", tran.localPosition.x.ToString());
        n["position"].Add("y", tran.localPosition.y.ToString());
        n["position"].Add("z", tran.localPosition.z.ToString());


        n.Add("rotation", new JSONClass());
        n["rotation"].Add("x", tran.localEulerAngles.x.ToString());
        n["rotation"].Add("y", tran.localEulerAngles.y.ToString());
        n["rotation"].Add("z", tran.localEulerAngles.z.ToString());


        n.Add("scale", new JSONClass());
        n["scale"].Add("x", tran.localScale.x.ToString());
        n["scale"].Add("y", tran.localScale.y.ToString());
        n["scale"].Add("z", tran.localScale.z.ToString());


        n.Add("sizeDelta", new JSONClass());
        n["sizeDelta"].Add("x", tran.GetComponent<RectTransform>().sizeDelta.x.ToString());
        n["sizeDelta"].Add("y", tran.GetComponent<RectTransform>().sizeDelta.y.ToString());


        n.Add("name", tran.name);
        // The sprite name defaults to the literal "null", which the loading code reads as "no
        // Image". It is replaced below when the object has an Image.
        n.Add("sprite_name", "null");
        n.Add("animator_clips", new JSONClass());
        n.Add("custom_scripts", new JSONClass());//save script name and map object data
        Component[] components = tran.GetComponents(typeof(Component));
        foreach (Component component in components)
        {
            string typeName = component.GetType().ToString();
            // These components are not saved as scripts. They are recreated during loading: the
            // RectTransform and CanvasRenderer when the object is built, and Animation when a
            // script reports clips.
            if (typeName.Equals("UnityEngine.RectTransform") ||
                typeName.Equals("UnityEngine.CanvasRenderer") ||
                typeName.Equals("UnityEngine.Animation"))
            {
                continue;
            }
            else if (typeName.Equals("UnityEngine.UI.Image"))
            {
                n["sprite_name"] = tran.GetComponent<Image>().sprite.texture.name;
            }
            else
            {
                // Any other component is saved as a custom script. Its type name, data string and
                // clip names come from a MapObjectDataInjection on the same object.
                JSONClass script = new JSONClass();
                script.Add("script_type_name", typeName); // save script name
                script.Add("script_data", component.GetComponent<MapObjectDataInjection>().GetData()); //save script data



                string[] clips = component.GetComponent<MapObjectDataInjection>().GetClips();

                for (int i = 0; i < clips.Length; i++)//save animator clip names
                {
                    n["animator_clips"].Add(i.ToString(), clips[i]);
                }


                // Scripts are keyed by the current count, giving "0", "1" and so on, which is the
                // indexing the loading code walks.
                n["custom_scripts"].Add(n["custom_scripts"].Count.ToString(), script);//save custom scripts
            }


        }
        // The object is keyed by the parent's current count, so siblings get "0", "1" and so on.
        json.Add(json.Count.ToString(), n);//add this map object

        // "childs" is filled after n has been added to its parent. This still ends up in the saved
        // JSON because the parent holds n itself, so later additions to n are part of it.
        n.Add("childs", new JSONClass());
        for (int i = 0; i < tran.childCount; i++)
        {
            Transform child = tran.GetChild(i);
            PopulateJsonWithMapObjectData(child, n["childs"].AsObject);
        }
    }
}
