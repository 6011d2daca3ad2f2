/*
 * Loads GUI assets from Resources, keeps one cached object per path, and builds the GUI entities,
 * materials, meshes and procedural animation clips that the rest of the GUI uses. GetEntity reads
 * the text after the first dot of a path and hands the matching texture, descriptor, font or
 * prefab to a new entity, while interfaces, textures, descriptors, prefabs and fonts are loaded
 * lazily into dictionaries on their first request. Materials and the textures they reference are
 * counted by Unity instance ID in one shared table: CreateGameObject and GetMaterial raise the
 * counts, UnloadGameObject and UnloadMaterialByInstId lower them, and Resources.UnloadAsset is
 * called when a texture's count reaches zero. The constructor stores the instance in a static
 * field that the static CreateGameObject reads, so a Manager must be constructed first, and Update
 * has to run each frame to redraw text queued in the static dirtyText list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace gui
{
    public class Manager
    {
        /// <summary>
        /// Layer numbers for AddAnimToGO. The four-argument overload passes LAYER_NORMAL, and the
        /// chosen value is written to the clip's AnimationState.layer, where a higher layer takes
        /// precedence over lower ones when Unity blends clips.
        /// </summary>
        public const int LAYER_NORMAL = 0;
        public const int LAYER_GUI_3D = 8;

        /// <summary>
        /// Reference aspect ratio. SetResolution compares the screenRatio it is given against this
        /// value to decide how far along z the GUI camera sits.
        /// </summary>
        public const float STD_RATIO = 1.5f;

        /// <summary>
        /// Both cameras are looked up by exact object name in the constructor and are null if no
        /// such object exists at that time; SetResolution dereferences both of them.
        /// </summary>
        public GameObject guiCamera;
        public GameObject mainCamera;

        /// <summary>
        /// Holds the ratio last passed to SetResolution; it stays 0 until SetResolution has been
        /// called.
        /// </summary>
        private float _screenRatio;

        /// <summary>
        /// Set by every constructor call, so the most recently built Manager is the one the static
        /// CreateGameObject works on.
        /// </summary>
        private static Manager mgr;

        /// <summary>
        /// The values start at 1 and reach the animation code as plain ints. A number outside this
        /// list falls through to the defaults: WrapMode.Once, the clip name "N/A", and a clip with
        /// no curves at all.
        /// </summary>
        public enum ANIM
        {
            BREATHE_2D = 1,
            BREATHE_2D_BIG,
            BREATHE_2D_PRESSED,
            JIGGLE_2D_BIG,
            ROTATE_PING_PONG_2D_BIG,
            POP_IN_2D,
            LVL_TRANS_ZOOM_IN,
            LVL_TRANS_ZOOM_OUT,
            LVL_TRANS_FADE_IN,
            LVL_TRANS_FADE_OUT,
            POP_2D,
            POP_PRESS_2D,
            POP_DEPRESS_2D,
            MOVE_Z_FROM_520,
            MOVE_Z_TO_520,
        };

        /// <summary>
        /// Only interfaces whose Load succeeded are stored, so a path that fails to load is read
        /// and parsed again on every request.
        /// </summary>
        private Dictionary<string, Interface> _interfaces = new Dictionary<string, Interface>();
        /// <summary>
        /// Keyed by the full path including its extension, while the resource is loaded by the part
        /// before the dot, so "a.tga" and "a.tgac" become two entries that hold the same loaded
        /// texture.
        /// </summary>
        private Dictionary<string, Texture2D> _textures = new Dictionary<string, Texture2D>();
        /// <summary>
        /// Keyed by the base path without extension, so a ".btn", ".drag" and ".switch" entity with
        /// the same base name all receive the same descriptor object.
        /// </summary>
        private Dictionary<string, gui.descriptor.Descriptor> _descriptors = new Dictionary<string, gui.descriptor.Descriptor>();
        private Dictionary<string, GameObject> _prefabs = new Dictionary<string, GameObject>();
        /// <summary>
        /// Keys are path + shader concatenated by GetMaterial; entries leave only through
        /// UnloadMaterialByInstId when it is given that key.
        /// </summary>
        private Dictionary<string, Material> _mats = new Dictionary<string, Material>();
        /// <summary>
        /// One table holds both material and texture counts, keyed by GetInstanceID. A key exists
        /// only while its count is above zero: the unload paths remove it once the count drops to
        /// zero or below.
        /// </summary>
        private Dictionary<int, int> _objRefCount = new Dictionary<int, int>();

        private Dictionary<string, gui.text.BitmapFont> _fonts = new Dictionary<string, gui.text.BitmapFont>();

        /// <summary>
        /// The key packs (type, width, height) into a Vector3. For example BREATHE_2D on a 64 x 32
        /// object becomes (1, 64, 32), and every later request with exactly those floats gets back
        /// the same clip.
        /// </summary>
        private Dictionary<Vector3, AnimationClip> _anims = new Dictionary<Vector3, AnimationClip>();

        public Manager()
        {
            // Stored before the camera lookups, so the static instance is in place even if a
            // camera is missing.
            mgr = this;

            guiCamera = GameObject.Find("Gui Camera");
            mainCamera = GameObject.Find("Main Camera");
        }

		/// <summary>
		/// Static queue of text visuals waiting to be redrawn; it is shared by every Manager and
		/// emptied by Update.
		/// </summary>
		public static List<TextVisual> dirtyText = new List<TextVisual>();
		
		/// <summary>
		/// When true, texture cache and reference-count changes are also written to the log;
		/// UnloadTexture2D logs its warning only in this mode.
		/// </summary>
		public static bool VERBOSE = false;
		
        public void Update()
        {
			// The loop re-reads Count on each pass, so an entry appended while RenderText runs is
			// still rendered before the single Clear that follows.
			if(dirtyText.Count > 0)
			{
				for(int i = 0; i < dirtyText.Count; ++i)
				{
					dirtyText[i].RenderText();
				}
				
				dirtyText.Clear();
			}
        }

        public float GetScreenRatio()
        {
            return _screenRatio;
        }

        /// <summary>
        /// An orthographic camera's size is half the visible height, so res.y * 0.5 shows exactly
        /// res.y units vertically. For res (480, 320) the camera is placed at (240, 1000, 160) when
        /// screenRatio is below 1.5; at 1.5 or more z becomes 240 * 1.5 = 360 instead of res.y *
        /// 0.5.
        /// </summary>
        public void SetResolution(Vector2 res, float screenRatio)
        {
            _screenRatio = screenRatio;

            //Set guiCamera size
            guiCamera.camera.orthographicSize = res.y * 0.5f;
            mainCamera.camera.orthographicSize = res.y * 0.5f;

            //Set guiCamera position
            if (screenRatio < STD_RATIO)
            {
                guiCamera.transform.position = new Vector3(res.x * 0.5f, 1000, res.y * 0.5f);
            }
            else
            {
                guiCamera.transform.position = new Vector3(res.x * 0.5f, 1000, res.x * 0.5f * STD_RATIO);
            }
        }



        /// <summary>
        /// Only drops the cache entry; a path that was never cached is ignored, and the next
        /// GetInterface for that path loads it again from Resources.
        /// </summary>
        public void RemoveInterface(string path)
        {
            _interfaces.Remove(path);
        }

        /// <summary>
        /// On a cache miss the path is loaded verbatim as a TextAsset and parsed by Interface.Load
        /// with this manager. Returns null when parsing fails, and because that result is not
        /// cached the next call tries again.
        /// </summary>
        public Interface GetInterface(string path)
        {
            Interface i;

            if (!_interfaces.TryGetValue(path, out i))
            {
                TextAsset t = Resources.Load(path) as TextAsset;
                StringReader rdr = new StringReader(t.text);

                i = new Interface();

                if(i.Load(rdr, this))
                {
                    _interfaces.Add(path, i);
                }
                else
                {
                    i = null;
                }

                rdr.Close();
            }

            return i;
        }

        /// <summary>
        /// The path must contain a dot: the text after the first dot picks the entity kind and the
        /// text before it is the base name. For example "menu/play.btn" builds a Button from the
        /// button descriptor stored under "menu/play".
        /// </summary>
        public Entity GetEntity(string path)
        {
            string[] splits = path.Split('.');

            switch (splits[1])
            {
                // The three image extensions differ only in the two flags handed to Visual: "tga"
                // passes (true, true), "tgac" (true, false) and "jpg" (false, false). The full
                // path goes to GetTexture2D, which strips the extension itself.
                case "tga":
                    {
                        return new Visual(this, GetTexture2D(path), path, true, true);
                    }

                case "tgac":
                    {
                        return new Visual(this, GetTexture2D(path), path, true, false);
                    }

                case "jpg":
                    {
                        return new Visual(this, GetTexture2D(path), path, false, false);
                    }

                // "btn", "drag" and "switch" all read a DescButton descriptor through the same
                // cache key, so the three entity kinds built from one base name share one
                // descriptor object.
                case "btn":
                    {
                        return new Button(this, (descriptor.DescButton)GetDescriptor(splits[0], "button"));
                    }

                case "drag":
                    {
                        return new Draggable(this, (descriptor.DescButton)GetDescriptor(splits[0], "button"));
                    }

                case "switch":
                    {
                        return new Switch(this, (descriptor.DescButton)GetDescriptor(splits[0], "button"));
                    }

                case "bar":
                    {
                        return new Bar(this, (descriptor.DescBar)GetDescriptor(splits[0], "bar"));
                    }

                case "font":
                    {
                        // The font is looked up by base name; GetFont appends its own suffixes
                        // when loading.
                        return new TextVisual(this, GetFont(splits[0]));
                    }
					
				case "prefab":
					{
						// Each call instantiates a new clone and counts its materials, so every
						// prefab entity made here should later be passed to UnloadGameObject to
						// lower those counts again.
						return new Visual(this, CreateGameObject(path), path);
					}
            }

            // Any other extension is logged and null is returned, so callers have to handle a null
            // entity.
            Debug.Log("Error! unrecognized path extension (" + splits[1] + ") in path (" + path + "). gui.Manager->GetEntity()");

            return null;
        }

        /// <summary>
        /// Cached by full path and loaded by the base path before the first dot. The result is
        /// cached even when the load returns null, so later calls for that path return null without
        /// retrying; GetFont relies on that null check to reject a font.
        /// </summary>
        private Texture2D GetTexture2D(string path)
        {
            Texture2D t;

            if (!_textures.TryGetValue(path, out t))
            {
                string[] splits = path.Split('.');

                t = (Texture2D)Resources.Load(splits[0]);

                _textures.Add(path, t);
            }


            return t;
        }

        /// <summary>
        /// Only forgets the cache entry; the Texture2D itself is not unloaded here and stays alive
        /// for anything still holding it.
        /// </summary>
        public void UnloadTexture2D(string path)
        {
            Texture2D t;
            if (_textures.TryGetValue(path, out t))
            {
                _textures.Remove(path);
            }
            else
            {
                //don't care that it is gone, it may have just not existed in the first place
                //but we can log it
				if(VERBOSE)
				{
                	Debug.Log("Warning! gui.Manager->UnloadTexture2D() - path (" + path + ") has already been unloaded");
				}
            }
        }

        /// <summary>
        /// descType chooses the descriptor class only on a cache miss; a hit returns whatever
        /// object was stored for that path. Only "button" and "bar" are handled by the switch.
        /// </summary>
        private descriptor.Descriptor GetDescriptor(string path, string descType)
        {
            descriptor.Descriptor d;

            if (!_descriptors.TryGetValue(path, out d))
            {
                TextAsset t = Resources.Load(path) as TextAsset;
                StringReader rdr = new StringReader(t.text);

                switch(descType)
                {
                    case "button":
                    {
                        d = new descriptor.DescButton();
                        break;
                    }
                    
                    case "bar":
                    {
                        d = new descriptor.DescBar();
                        break;
                    }
                }

                // As with interfaces, a descriptor that fails to load is returned as null and is
                // not cached, so it is loaded again on the next request.
                if (d.Load(rdr, this))
                {
                    _descriptors.Add(path, d);
                }
                else
                {
                    d = null;
                }

                rdr.Close();
            }

            return d;
        }
		
		/// <summary>
		/// Same pattern as GetTexture2D: cached under the full path, loaded from the text before
		/// the first dot.
		/// </summary>
		private GameObject GetPrefab(string path)
		{
			GameObject go;
			
			if(!_prefabs.TryGetValue(path, out go))
			{
				string[] splits = path.Split('.');

                go = (GameObject)Resources.Load(splits[0]);

				_prefabs.Add(path, go);
			}
			
			return go;
		}

        /// <summary>
        /// Unlike UnloadTexture2D, the warning for a path that is not cached is logged every time,
        /// not just when VERBOSE is on. The prefab asset itself is not unloaded.
        /// </summary>
        public void UnloadPrefab(string path)
        {
            GameObject go;
            if (_prefabs.TryGetValue(path, out go))
            {
                _prefabs.Remove(path);
            }
            else
            {
                //don't care that it is gone, it may have just not existed in the first place
                //but we can log it
                Debug.Log("Warning! gui.Manager->UnloadPrefab() - path (" + path + ") has already been unloaded");
            }
        }

        /// <summary>
        /// Uses the static instance set by the constructor. The clone's materials are counted
        /// immediately through LoadGameObject, which is what UnloadGameObject later reverses.
        /// </summary>
        public static GameObject CreateGameObject(string path)
        {
            GameObject go = mgr.GetPrefab(path);
			GameObject r = (GameObject)GameObject.Instantiate(go);
            
			// The counted materials are the clone's sharedMaterials, which are the same Material
			// objects the prefab uses, so creating the same prefab three times raises that
			// material's count to 3.
			mgr.LoadGameObject(r);

            return r;
        }

        /// <summary>
        /// Walks the root and every descendant. A material that appears in two renderer slots is
        /// counted twice, matching UnloadGameObject, which decrements once per slot.
        /// </summary>
        private void LoadGameObject(GameObject go)
        {
            //Load all the materials from the model
            foreach (Renderer r in GetAllTransChildren<Renderer>(go.transform))
            {
                for (int i = 0; i < r.sharedMaterials.Length; ++i)
                {
                    LoadMaterial(r.sharedMaterials[i]);
                }
            }
        }

        /// <summary>
        /// Lowers the counts raised by CreateGameObject; it does not destroy the object. Components
        /// are tested in order, so each one takes the first branch its type matches.
        /// </summary>
        public void UnloadGameObject(GameObject go)
        {
            Component[] allComps = GetAllTransChildren<Component>(go.transform);
            for (int i = 0; i < allComps.Length; ++i)
            {
                // Transform, ParticleSystem, MeshFilter and Animation carry nothing counted here
                // and are skipped; any other component type is only logged.
                if (allComps[i] is Transform)
                {
                    continue;
                }
                else if (allComps[i] is ParticleSystem)
                {
                    continue;
                }
                else if (allComps[i] is Renderer)
                {
                    Renderer r = (Renderer)allComps[i];

                    for (int j = 0; j < r.sharedMaterials.Length; ++j)
                    {
                        // Each slot decrements once, mirroring the once-per-slot increment in
                        // LoadGameObject.
                        UnloadMaterial(r.sharedMaterials[j], r.sharedMaterials[j].GetInstanceID());
                    }
                }
                else if (allComps[i] is MeshFilter)
                {
                    continue;
                }
                else if (allComps[i] is Animation)
                {
                    continue;
                }
                else
                {
                    Debug.Log("ERROR! Unhandled case, gui.Manager->UnloadGameObject() - allComps[" + i + "] (" + allComps[i] + ")");
                }
            }
        }

        /// <summary>
        /// On the first reference the entry is created at 0 and every texture the material holds
        /// gets one count. Later references only raise the material's count, so a texture gains one
        /// count per distinct material, not one per object that uses it.
        /// </summary>
        private void LoadMaterialByInstId(Material m, int mId)
        {
            if (!_objRefCount.ContainsKey(mId))
            {
                _objRefCount.Add(mId, 0);

                // The same property list appears in UnloadMaterialByInstId; both lists must stay
                // identical or texture counts will not balance.
                LoadTexPropertyFromMaterial(m, "_MainTex");
                LoadTexPropertyFromMaterial(m, "_MatCap");
                LoadTexPropertyFromMaterial(m, "_RimTexture");
                LoadTexPropertyFromMaterial(m, "_DecalTex");
                LoadTexPropertyFromMaterial(m, "_Texture01");
                LoadTexPropertyFromMaterial(m, "_BumpMap");
                LoadTexPropertyFromMaterial(m, "_ParallaxMap");
                LoadTexPropertyFromMaterial(m, "_Detail");
                LoadTexPropertyFromMaterial(m, "_Illum");
            }

            // Runs for new and existing entries alike, so the first load leaves the count at 1.
            ++_objRefCount[mId];
        }

        /// <summary>
        /// Lowers a material's count. When it reaches zero the entry is removed, each listed
        /// texture is lowered once, and the _mats entry under matPath is dropped if a key is given.
        /// An unknown ID is logged and nothing else changes.
        /// </summary>
        public void UnloadMaterialByInstId(Material m, int mId, string matPath)
        {
            if (!_objRefCount.ContainsKey(mId))
            {
                Debug.Log("Error! gui.Manager->UnloadMaterialByInstId() - mId (" + mId + ") has no references to be decremented in the dictionary!");
                return;
            }

            --_objRefCount[mId];

            if (_objRefCount[mId] <= 0)
            {
                _objRefCount.Remove(mId);

                UnloadTexPropertyFromMaterial(m, "_MainTex");
                UnloadTexPropertyFromMaterial(m, "_MatCap");
                UnloadTexPropertyFromMaterial(m, "_RimTexture");
                UnloadTexPropertyFromMaterial(m, "_DecalTex");
                UnloadTexPropertyFromMaterial(m, "_Texture01");
                UnloadTexPropertyFromMaterial(m, "_BumpMap");
                UnloadTexPropertyFromMaterial(m, "_ParallaxMap");
                UnloadTexPropertyFromMaterial(m, "_Detail");
                UnloadTexPropertyFromMaterial(m, "_Illum");

                // The game-object unload path passes null here, so only callers that kept the
                // matPath from GetMaterial remove a cached material.
                if (matPath != null)
                {
                    if (_mats.ContainsKey(matPath))
                    {
                        _mats.Remove(matPath);
                    }
                }
            }
        }

        /// <summary>
        /// Converts the material to its instance ID, the key used in the shared count table.
        /// </summary>
        private void LoadMaterial(Material m)
        {
            int mId = m.GetInstanceID();
            LoadMaterialByInstId(m, mId);
        }

        /// <summary>
        /// Passes no matPath, so a material released this way is never removed from _mats.
        /// </summary>
        private void UnloadMaterial(Material m, int mId)
        {
            UnloadMaterialByInstId(m, mId, null);
        }

        /// <summary>
        /// HasProperty lets one fixed property list be used for any shader; properties the shader
        /// lacks are skipped.
        /// </summary>
        private void UnloadTexPropertyFromMaterial(Material m, string property)
        {
            if (m.HasProperty(property))
            {
                UnloadTextureFromMaterial(m.GetTexture(property));
            }
        }

        /// <summary>
        /// A null texture, such as an empty slot, is ignored. An ID with no count is logged and
        /// left alone; otherwise the count is lowered and the asset is freed once it reaches zero.
        /// </summary>
        private void UnloadTextureFromMaterial(Texture t)
        {
            if (t != null)
            {
                int tId = t.GetInstanceID();

                if (!_objRefCount.ContainsKey(tId))
                {
                    Debug.Log("Error! gui.Manager->UnloadTextureFromMaterial() - tId (" + tId + " " + t.name + ") has no references to be decremented in the dictionary!");
                    return;
                }

                --_objRefCount[tId];

                if (VERBOSE)
                {
                    Debug.Log("UnloadTextureFromMaterial " + tId + " " + t.name + " (dec) REF COUNT: " + _objRefCount[tId]);
                }

                if (_objRefCount[tId] <= 0)
                {
                    _objRefCount.Remove(tId);

                    if (VERBOSE)
                    {
                        Debug.Log("gui.Manager->UnloadTextureFromMaterial() - tId (" + tId + " " + t.name + ") removed");
                    }

                    // Releases the texture's memory. The _textures cache is keyed by path and is
                    // not changed here.
                    Resources.UnloadAsset(t);
                }
            }
        }

        /// <summary>
        /// Load counterpart of UnloadTexPropertyFromMaterial, using the same HasProperty guard.
        /// </summary>
        private void LoadTexPropertyFromMaterial(Material m, string property)
        {
            if (m.HasProperty(property))
            {
                LoadTextureFromMaterial(m.GetTexture(property));
            }
        }

        /// <summary>
        /// A null texture adds nothing; otherwise the count rises by one through AddTexObjRefCount.
        /// </summary>
        private void LoadTextureFromMaterial(Texture t)
        {
            if (t != null)
            {
                int tId = t.GetInstanceID();

                AddTexObjRefCount(tId);

                if (VERBOSE)
                {
                    Debug.Log("LoadTextureFromMaterial " + tId + " (inc) REF COUNT: " + _objRefCount[tId] + " " + t.name);
                }
            }
        }

        /// <summary>
        /// Creates the entry at 0 if needed and then increments it, so the first call leaves it at
        /// 1. GetMaterial also calls this directly for the texture it is given.
        /// </summary>
        private void AddTexObjRefCount(int tId)
        {
            if (!_objRefCount.ContainsKey(tId))
            {
                _objRefCount.Add(tId, 0);
            }

            ++_objRefCount[tId];
        }

        /// <summary>
        /// Depth-first, the node's own components first and then each child in order. For a root A
        /// with children B (which has child D) and C, the result order is A, B, D, C.
        /// </summary>
        private void ProcessChild<T>(Transform aObj, ref List<T> aList) where T : Component
        {
            T[] t = aObj.GetComponents<T>();
            if (t != null)
            {
                for (int i = 0; i < t.Length; ++i)
                {
                    aList.Add(t[i]);
                }
            }
            foreach (Transform aChild in aObj)
            {
                ProcessChild(aChild, ref aList);
            }
        }

        /// <summary>
        /// Includes the components on aObj itself as well as on all of its descendants, returned as
        /// an array.
        /// </summary>
        public T[] GetAllTransChildren<T>(Transform aObj) where T : Component
        {
            List<T> ret = new List<T>();
            ProcessChild<T>(aObj, ref ret);

            return ret.ToArray();
        }

        /// <summary>
        /// The cache key is path followed directly by the shader name; for example path "ui/bg" and
        /// shader "Unlit/Transparent" give "ui/bgUnlit/Transparent". It is returned through matPath
        /// so the caller can pass it to UnloadMaterialByInstId when done.
        /// </summary>
        public Material GetMaterial(string shader, string path, Texture tex, ref string matPath)
        {
            matPath = path + shader;
            Material m;
            if (!_mats.TryGetValue(matPath, out m))
            {
                Shader s = Shader.Find(shader);
                m = new Material(s);

                _mats.Add(matPath, m);
            }

            // Every call raises the material's count, but its own textures are counted only on its
            // first count; tex gets one count on every call whether or not it is set on this
            // material.
            LoadMaterial(m);
            AddTexObjRefCount(tex.GetInstanceID());

            return m;
        }

        /// <summary>
        /// Builds a 1 x 1 quad lying flat in the XZ plane at y = 0. Its on-screen size therefore
        /// comes from localScale.x and localScale.z, which is why the 2D scale clips below animate
        /// x and z and hold y at 1.
        /// </summary>
        public Mesh CreateSimpleMesh()
        {
            //Create a Mesh
            Mesh m = new Mesh();

            //Simple meseh data for a 1x1 square that is 50% size of texture
            Vector3[] newVertices = new Vector3[4] {
							new Vector3(0.5f, 0, 0.5f), new Vector3(0.5f, 0, -0.5f),
							new Vector3(-0.5f, 0, 0.5f), new Vector3(-0.5f, 0, -0.5f) };
            // The UVs stop 0.001 short of each edge, so the corners sample just inside the texture
            // instead of at 0 and 1.
            Vector2[] newUV = new Vector2[4] {
							new Vector2(0.999f, 0.999f), new Vector2(0.999f, 0.001f),
							new Vector2(0.001f, 0.999f), new Vector2(0.001f, 0.001f) };
            // Two triangles (0,1,2) and (2,1,3) share the edge between vertices 1 and 2 and
            // together cover the square.
            int[] newTriangles = new int[6] { 0, 1, 2, 2, 1, 3 };

            m.vertices = newVertices;
            m.uv = newUV;
            m.triangles = newTriangles;
            m.RecalculateNormals();

            return m;
        }

        /// <summary>
        /// Loads the text asset at path + "font" and the texture at path + ".tga"; for "fonts/big"
        /// those are "fonts/bigfont" and, after GetTexture2D strips the extension, "fonts/big". The
        /// font is cached only when both steps succeed; otherwise null is returned and not cached.
        /// </summary>
        public gui.text.BitmapFont GetFont(string path)
        {
            gui.text.BitmapFont f;

            if (!_fonts.TryGetValue(path, out f))
            {
                TextAsset t = Resources.Load(path + "font") as TextAsset;
                StringReader rdr = new StringReader(t.text);

                f = new gui.text.BitmapFont();

                if (f.Load(rdr, this))
                {
                    f.texture = GetTexture2D(path + ".tga");

                    if (f.texture != null)
                    {
                        _fonts.Add(path, f);
                    }
                    else
                    {
                        f = null;
                    }
                }
                else
                {
                    f = null;
                }

                rdr.Close();
            }

            return f;
        }

        public void AddAnimToGO(GameObject go, int type, float width, float height)
        {
            AddAnimToGO(go, type, width, height, LAYER_NORMAL);
        }

        /// <summary>
        /// Adds an Animation component if the object has none, registers the clip under its name,
        /// makes it the default clip, sets its layer and starts it.
        /// </summary>
        public void AddAnimToGO(GameObject go, int type, float width, float height, int layer)
        {
            if (go.GetComponent<Animation>() == null)
            {
                go.AddComponent<Animation>();
            }

            go.animation.playAutomatically = true;

            AnimationClip anim = GetAnim(go, type, width, height);

            go.animation.AddClip(anim, anim.name);
            go.animation.clip = anim;
            go.animation[anim.name].layer = layer;

            go.animation.Play();

            if (go.animation.wrapMode == WrapMode.Loop)
            {
                // Starts the clip at a random point in its length, so objects that receive the
                // same looping clip at the same moment do not move in step.
                go.animation[anim.name].time = UnityEngine.Random.Range(0.0f, go.animation[anim.name].length);
            }
        }

        /// <summary>
        /// Clips other than the move types are shared: two 64 x 32 buttons that both ask for
        /// BREATHE_2D get the same AnimationClip object, and go is used only when a new clip has to
        /// be built.
        /// </summary>
        private AnimationClip GetAnim(GameObject go, int type, float width, float height)
        {
            AnimationClip ac = null;

            //move clips hold the object's own depth, so they are made for each object and not cached
            if (type == (int)ANIM.MOVE_Z_FROM_520 || type == (int)ANIM.MOVE_Z_TO_520)
            {
                return CreateAnimClip(go, type, width, height);
            }

            if (!_anims.TryGetValue(new Vector3(type, width, height), out ac))
            {
                ac = CreateAnimClip(go, type, width, height);

                _anims.Add(new Vector3(type, width, height), ac);
            }

            return ac;
        }

        /// <summary>
        /// Name and wrap mode depend only on type; the curves also depend on the size and, for the
        /// move clips, on the object itself.
        /// </summary>
        private AnimationClip CreateAnimClip(GameObject go, int type, float width, float height)
        {
            AnimationClip ac = new AnimationClip();

            ac.name = GetClipName(type);

            ac.wrapMode = GetWrapMode(type);

            AddCurvesToClip(go, ac, type, width, height);

            return ac;
        }

        /// <summary>
        /// Only the three breathe types and the rotate ping-pong loop; every other type plays once.
        /// </summary>
        private WrapMode GetWrapMode(int type)
        {
            switch (type)
            {
                case (int)ANIM.BREATHE_2D:
                case (int)ANIM.BREATHE_2D_BIG:
                case (int)ANIM.BREATHE_2D_PRESSED:
                case (int)ANIM.ROTATE_PING_PONG_2D_BIG:
                    {
                        return WrapMode.Loop;
                    }
                default:
                    {
                        return WrapMode.Once;
                    }
            }
        }

        /// <summary>
        /// Several types share a name: both breathe types give "breathe", POP_IN_2D and the two
        /// level-transition "in" types give "pop_in", and the two "out" types give "pop_out".
        /// AddAnimToGO registers clips under this name.
        /// </summary>
        public string GetClipName(int type)
        {
            switch (type)
            {
                case (int)ANIM.BREATHE_2D:
                case (int)ANIM.BREATHE_2D_BIG:
                    {
                        return "breathe";
                    }

                case (int)ANIM.JIGGLE_2D_BIG:
                    {
                        return "jiggle";
                    }

                case (int)ANIM.BREATHE_2D_PRESSED:
                    {
                        return "breathe_pressed";
                    }

                case (int)ANIM.ROTATE_PING_PONG_2D_BIG:
                    {
                        return "rotate_ping_pong";
                    }

                case (int)ANIM.POP_2D:
                    {
                        return "pop";
                    }

                case (int)ANIM.POP_IN_2D:
                case (int)ANIM.LVL_TRANS_ZOOM_IN:
                case (int)ANIM.LVL_TRANS_FADE_IN:
                    {
                        return "pop_in";
                    }

                case (int)ANIM.LVL_TRANS_ZOOM_OUT:
                case (int)ANIM.LVL_TRANS_FADE_OUT:
                    {
                        return "pop_out";
                    }

                case (int)ANIM.POP_PRESS_2D:
                    {
                        return "press";
                    }
                
                case (int)ANIM.POP_DEPRESS_2D:
                    {
                        return "depress";
                    }
                
                case (int)ANIM.MOVE_Z_FROM_520:
                    {
                        return "move_z_from_520";
                    }

                case (int)ANIM.MOVE_Z_TO_520:
                    {
                        return "move_z_to_520";
                    }
                
                default:
                    {
                        return "N/A";
                    }
            }
        }

        /// <summary>
        /// Picks the curve builder and its tuned constants for each type; a type not listed here
        /// yields a clip with a name and wrap mode but no curves.
        /// </summary>
        private void AddCurvesToClip(GameObject go, AnimationClip ac, int type, float width, float height)
        {
            switch (type)
            {
                case (int)ANIM.BREATHE_2D:
                    {
                        AddBreathe2DCurvesToClip(ac, type, width, height, 0.020f, 0.015f, 4, 2.5f);
                        break;
                    }

                case (int)ANIM.BREATHE_2D_BIG:
                    {
                        AddBreathe2DCurvesToClip(ac, type, width, height, 0.010f, 0.008f, 4, 3.75f);
                        break;
                    }

                case (int)ANIM.JIGGLE_2D_BIG:
                    {
                        AddJiggle2DCurvesToClip(ac, type, width, height, 0.6f);
                        break;
                    }

                case (int)ANIM.BREATHE_2D_PRESSED:
                    {
                        // The pressed variant breathes around 90% of the given size but uses the
                        // same amplitudes and timing as BREATHE_2D.
                        AddBreathe2DCurvesToClip(ac, type, width * 0.9f, height * 0.9f, 0.020f, 0.015f, 4, 2.5f);
                        break;
                    }

                case (int)ANIM.ROTATE_PING_PONG_2D_BIG:
                    {
                        // Width and height are not used by this clip, though they are still part
                        // of the cache key.
                        AddRotatePP2DCurvesToClip(ac, type, 2.5f, 5f);
                        break;
                    }

                case (int)ANIM.POP_2D:
                    {
                        AddPop2DCurvesToClip(ac, type, width, height, 0.8f);
                        break;
                    }

                case (int)ANIM.POP_IN_2D:
                    {
                        AddPopIn2DCurvesToClip(ac, type, width, height, 0.8f);
                        break;
                    }

                case (int)ANIM.POP_PRESS_2D:
                    {
                        AddPop2DPressCurvesToClip(ac, type, width, height, 0.7f);
                        break;
                    }

                case (int)ANIM.POP_DEPRESS_2D:
                    {
                        AddPop2DDepressCurvesToClip(ac, type, width, height, 0.7f);
                        break;
                    }

                case (int)ANIM.LVL_TRANS_FADE_IN:
                    {
                        AddTransFadeInCurvesToClip(ac, type, width, height, 0.5f);
                        break;
                    }

                case (int)ANIM.LVL_TRANS_FADE_OUT:
                    {
                        AddTransFadeOutCurvesToClip(ac, type, width, height, 1.2f);
                        break;
                    }

                case (int)ANIM.LVL_TRANS_ZOOM_IN:
                    {
                        AddTransZoomInCurvesToClip(ac, type, width, height, 1.2f);
                        break;
                    }

                case (int)ANIM.LVL_TRANS_ZOOM_OUT:
                    {
                        AddTransZoomOutCurvesToClip(ac, type, width, height, 1.2f);
                        break;
                    }
                
                case (int)ANIM.MOVE_Z_FROM_520:
                    {
                        // Here width and height serve as the target localPosition x and z rather
                        // than as a scale. With width 100 and height 40, x stays at 100 while z
                        // moves from 520 to 40.
                        AddMoveFromCurvesToClip(ac, go, type, width, 520, width, height, 0.4f);
                        break;
                    }

                case (int)ANIM.MOVE_Z_TO_520:
                    {
                        // The reverse move: x stays at width while z goes from height out to 520.
                        AddMoveToCurvesToClip(ac, go, type, width, height, width, 520, 0.4f);
                        break;
                    }
            }
        }

        /// <summary>
        /// x swings between width * (1 - xMul) and width * (1 + xMul) animMul times, with z in
        /// opposite phase, and each half-swing lasts animTime / animMul, so one cycle lasts 2 *
        /// animTime. For BREATHE_2D at width 100: x goes 98, 102, 98 ... with keys every 0.625 s,
        /// ending at 5.0 s after 9 keys.
        /// </summary>
        private void AddBreathe2DCurvesToClip(AnimationClip ac, int type, float width, float height, float xMul, float zMul, int animMul, float animTime)
        {
            AnimationCurve breathe_2d_width = new AnimationCurve();
            AnimationCurve breathe_2d_height = new AnimationCurve();
            AnimationCurve breathe_2d_depth = new AnimationCurve();

            // Two equal keys make y a constant 1 for the whole clip, so the flat quad never scales
            // along y.
            breathe_2d_height.AddKey(0.0f, 1.0f);
            breathe_2d_height.AddKey(0.1f, 1.0f);

            int iter = animMul;
            float timeTracker = 0.0f;
            for (int i = 0; i < iter; ++i)
            {
                breathe_2d_width.AddKey(timeTracker, width * (1.0f - xMul));
                timeTracker += animTime / iter;
                breathe_2d_width.AddKey(timeTracker, width * (1.0f + xMul));
                timeTracker += animTime / iter;
            }
            breathe_2d_width.AddKey(timeTracker, width * (1.0f - xMul));

            timeTracker = 0.0f;
            iter = animMul;
            for (int i = 0; i < iter; ++i)
            {
                breathe_2d_depth.AddKey(timeTracker, height * (1.0f + zMul));
                timeTracker += animTime / iter;
                breathe_2d_depth.AddKey(timeTracker, height * (1.0f - zMul));
                timeTracker += animTime / iter;
            }
            breathe_2d_depth.AddKey(timeTracker, height * (1.0f + zMul));

            ac.SetCurve(string.Empty, typeof(Transform), "localScale.x", breathe_2d_width);
            ac.SetCurve(string.Empty, typeof(Transform), "localScale.y", breathe_2d_height);
            ac.SetCurve(string.Empty, typeof(Transform), "localScale.z", breathe_2d_depth);
        }

        /// <summary>
        /// Rocks the object about the Y axis from -degrees through 0 to +degrees and back, with
        /// each quaternion component stored as its own curve. For ROTATE_PING_PONG_2D_BIG (2.5
        /// degrees, animTime 5): -2.5 at 0 s, 0 at 2.5 s, +2.5 at 5 s, 0 at 7.5 s and -2.5 again at
        /// 10 s.
        /// </summary>
        private void AddRotatePP2DCurvesToClip(AnimationClip ac, int type, float degrees, float animTime)
        {
            AnimationCurve q1_curve = new AnimationCurve();
            AnimationCurve q2_curve = new AnimationCurve();
            AnimationCurve q3_curve = new AnimationCurve();
            AnimationCurve q4_curve = new AnimationCurve();

            Quaternion rotateNeg = Quaternion.Euler(0.0f, -degrees, 0.0f);
            Quaternion forward = Quaternion.Euler(0.0f, 0.0f, 0.0f);
            Quaternion rotatePos = Quaternion.Euler(0.0f, degrees, 0.0f);

            q1_curve.AddKey(0.0f, rotateNeg.x);
            q2_curve.AddKey(0.0f, rotateNeg.y);
            q3_curve.AddKey(0.0f, rotateNeg.z);
            q4_curve.AddKey(0.0f, rotateNeg.w);

            q1_curve.AddKey(animTime * 0.5f, forward.x);
            q2_curve.AddKey(animTime * 0.5f, forward.y);
            q3_curve.AddKey(animTime * 0.5f, forward.z);
            q4_curve.AddKey(animTime * 0.5f, forward.w);

            q1_curve.AddKey(animTime, rotatePos.x);
            q2_curve.AddKey(animTime, rotatePos.y);
            q3_curve.AddKey(animTime, rotatePos.z);
            q4_curve.AddKey(animTime, rotatePos.w);

            q1_curve.AddKey(animTime * 1.5f, forward.x);
            q2_curve.AddKey(animTime * 1.5f, forward.y);
            q3_curve.AddKey(animTime * 1.5f, forward.z);
            q4_curve.AddKey(animTime * 1.5f, forward.w);

            q1_curve.AddKey(animTime * 2.0f, rotateNeg.x);
            q2_curve.AddKey(animTime * 2.0f, rotateNeg.y);
            q3_curve.AddKey(animTime * 2.0f, rotateNeg.z);
            q4_curve.AddKey(animTime * 2.0f, rotateNeg.w);

            ac.SetCurve(string.Empty, typeof(Transform), "localRotation.x", q1_curve);
            ac.SetCurve(string.Empty, typeof(Transform), "localRotation.y", q2_curve);
            ac.SetCurve(string.Empty, typeof(Transform), "localRotation.z", q3_curve);
            ac.SetCurve(string.Empty, typeof(Transform), "localRotation.w", q4_curve);
        }

        /// <summary>
        /// z grows from 0, overshoots to 1.10 and settles at full height; x follows the same shape
        /// shifted later by offset. With animTime 0.8 the z peak is at 0.2 s and the x peak at 0.3
        /// s, and both end at full size by 0.9 s.
        /// </summary>
        private void AddPopIn2DCurvesToClip(AnimationClip ac, int type, float width, float height, float animTime)
        {
            AnimationCurve pop_2d_in_x = new AnimationCurve();
            AnimationCurve pop_2d_in_y = new AnimationCurve();
            AnimationCurve pop_2d_in_z = new AnimationCurve();

            pop_2d_in_y.AddKey(0.0f, 1.0f);
            pop_2d_in_y.AddKey(0.1f, 1.0f);

            // Fixed 0.1 s lag between the z and x curves; the extra z key at animTime + offset
            // makes both curves end at the same time.
            float offset = 0.1f;

            pop_2d_in_z.AddKey(0.0f, height * 0.0f);
            pop_2d_in_z.AddKey(animTime * 0.25f, height * 1.10f);
            pop_2d_in_z.AddKey(animTime * 0.50f, height * 0.94f);
            pop_2d_in_z.AddKey(animTime * 0.60f, height * 1.04f);
            pop_2d_in_z.AddKey(animTime * 0.70f, height * 0.98f);
            pop_2d_in_z.AddKey(animTime * 0.80f, height * 1.01f);
            pop_2d_in_z.AddKey(animTime * 0.90f, height * 0.99f);
            pop_2d_in_z.AddKey(animTime, height * 1.0f);
            pop_2d_in_z.AddKey(animTime + offset, height * 1.0f);

            pop_2d_in_x.AddKey(0.0f, width * 0.0f);
            pop_2d_in_x.AddKey(offset, width * 0.10f);
            pop_2d_in_x.AddKey(animTime * 0.25f + offset, width * 1.10f);
            pop_2d_in_x.AddKey(animTime * 0.50f + offset, width * 0.94f);
            pop_2d_in_x.AddKey(animTime * 0.60f + offset, width * 1.04f);
            pop_2d_in_x.AddKey(animTime * 0.70f + offset, width * 0.98f);
            pop_2d_in_x.AddKey(animTime * 0.80f + offset, width * 1.01f);
            pop_2d_in_x.AddKey(animTime * 0.90f + offset, width * 0.99f);
            pop_2d_in_x.AddKey(animTime + offset, width * 1.0f);

            ac.SetCurve(string.Empty, typeof(Transform), "localScale.x", pop_2d_in_x);
            ac.SetCurve(string.Empty, typeof(Transform), "localScale.y", pop_2d_in_y);
            ac.SetCurve(string.Empty, typeof(Transform), "localScale.z", pop_2d_in_z);
        }

        /// <summary>
        /// Same two-axis lagged shape as the pop-in, but starting from 90% size with a small
        /// overshoot to 101%.
        /// </summary>
        private void AddPop2DCurvesToClip(AnimationClip ac, int type, float width, float height, float animTime)
        {
            AnimationCurve pop_2d_x = new AnimationCurve();
            AnimationCurve pop_2d_y = new AnimationCurve();
            AnimationCurve pop_2d_z = new AnimationCurve();

            pop_2d_y.AddKey(0.0f, 1.0f);
            pop_2d_y.AddKey(0.1f, 1.0f);

            float offset = 0.1f;

            pop_2d_z.AddKey(0.0f, height * 0.9f);
            pop_2d_z.AddKey(animTime * 0.25f, height * 1.01f);
            pop_2d_z.AddKey(animTime * 0.50f, height * 0.994f);
            pop_2d_z.AddKey(animTime * 0.60f, height * 1.004f);
            pop_2d_z.AddKey(animTime * 0.70f, height * 0.998f);
            pop_2d_z.AddKey(animTime * 0.80f, height * 1.001f);
            pop_2d_z.AddKey(animTime * 0.90f, height * 0.999f);
            pop_2d_z.AddKey(animTime, height * 1.0f);
            pop_2d_z.AddKey(animTime + offset, height * 1.0f);

            pop_2d_x.AddKey(0.0f, width * 0.9f);
            pop_2d_x.AddKey(offset, width * 0.91f);
            pop_2d_x.AddKey(animTime * 0.25f + offset, width * 1.01f);
            pop_2d_x.AddKey(animTime * 0.50f + offset, width * 0.994f);
            pop_2d_x.AddKey(animTime * 0.60f + offset, width * 1.004f);
            pop_2d_x.AddKey(animTime * 0.70f + offset, width * 0.998f);
            pop_2d_x.AddKey(animTime * 0.80f + offset, width * 1.001f);
            pop_2d_x.AddKey(animTime * 0.90f + offset, width * 0.999f);
            pop_2d_x.AddKey(animTime + offset, width * 1.0f);

            ac.SetCurve(string.Empty, typeof(Transform), "localScale.x", pop_2d_x);
            ac.SetCurve(string.Empty, typeof(Transform), "localScale.y", pop_2d_y);
            ac.SetCurve(string.Empty, typeof(Transform), "localScale.z", pop_2d_z);
        }

        /// <summary>
        /// Unlike the pop clips, the x lag scales with animTime: for JIGGLE_2D_BIG at 0.6 s it is
        /// 0.06 s, during which x holds at 98% before it starts to swing.
        /// </summary>
        private void AddJiggle2DCurvesToClip(AnimationClip ac, int type, float width, float height, float animTime)
        {
            AnimationCurve jiggle_2d_x = new AnimationCurve();
            AnimationCurve jiggle_2d_y = new AnimationCurve();
            AnimationCurve jiggle_2d_z = new AnimationCurve();

            jiggle_2d_y.AddKey(0.0f, 1.0f);
            jiggle_2d_y.AddKey(0.1f, 1.0f);

            float offset = 0.1f * animTime;

            

            jiggle_2d_z.AddKey(0.0f, height * 0.98f);
            jiggle_2d_z.AddKey(animTime * 0.20f, height * 1.02f);
            jiggle_2d_z.AddKey(animTime * 0.40f, height * 0.98f);
            jiggle_2d_z.AddKey(animTime * 0.60f, height * 1.01f);
            jiggle_2d_z.AddKey(animTime * 0.80f, height * 0.99f);
            jiggle_2d_z.AddKey(animTime , height * 1.0f);
            jiggle_2d_z.AddKey(animTime + offset, height * 1.0f);

            jiggle_2d_x.AddKey(0.0f, width * 0.98f);
            jiggle_2d_x.AddKey(animTime * 0.0f + offset, width * 0.98f);
            jiggle_2d_x.AddKey(animTime * 0.20f + offset, width * 1.02f);
            jiggle_2d_x.AddKey(animTime * 0.40f + offset, width * 0.98f);
            jiggle_2d_x.AddKey(animTime * 0.60f + offset, width * 1.01f);
            jiggle_2d_x.AddKey(animTime * 0.80f + offset, width * 0.99f);
            jiggle_2d_x.AddKey(animTime + offset, width * 1.0f);

            ac.SetCurve(string.Empty, typeof(Transform), "localScale.x", jiggle_2d_x);
            ac.SetCurve(string.Empty, typeof(Transform), "localScale.y", jiggle_2d_y);
            ac.SetCurve(string.Empty, typeof(Transform), "localScale.z", jiggle_2d_z);
        }





        /// <summary>
        /// Animates the material's _MainTex tiling and offset. iter = (int)(animTime * 30 + 1) keys
        /// are placed 1/30 s apart, and at each key i counts down from iter to 1, with target size
        /// (2i)^2 * 0.2 / animTime^2. For animTime 1.2: iter = 37, the size falls from about 760.6
        /// to about 0.556, so the scale rises from about 0.63 to 864, and the last key is at 36 /
        /// 30 = 1.2 s.
        /// </summary>
        private void AddTransZoomInCurvesToClip(AnimationClip ac, int type, float width, float height, float animTime)
        {
            AnimationCurve zi_2d_i_x = new AnimationCurve();
            AnimationCurve zi_2d_i_y = new AnimationCurve();
            AnimationCurve zi_2d_o_x = new AnimationCurve();
            AnimationCurve zi_2d_o_y = new AnimationCurve();

            float horizArea = 480.0f;
            float frameTime = 0.033333335f;

            int iter = (int)((animTime * 30.0f) + 1.0f);

            int mult = 2;

            // The key at time 0 uses i = iter, the same value the loop computes on its first pass.
            zi_2d_i_x.AddKey(0.0f, GetUVScale((1.0f * ((iter * mult) * (iter * mult))) * 0.2f / (animTime * animTime), horizArea));
            zi_2d_i_y.AddKey(0.0f, GetUVScale((1.0f * ((iter * mult) * (iter * mult))) * 0.2f / (animTime * animTime), horizArea));
            zi_2d_o_x.AddKey(0.0f, GetUVOffset((1.0f * ((iter * mult) * (iter * mult))) * 0.2f / (animTime * animTime), horizArea));
            zi_2d_o_y.AddKey(0.0f, GetUVOffset((1.0f * ((iter * mult) * (iter * mult))) * 0.2f / (animTime * animTime), horizArea));

            float currMult = 0.0f;
            int i = 0;
            for(int curr = 0; curr < iter; ++curr)
            {
                i = iter - curr;    
                currMult = (1.0f * ((i * mult) * (i * mult))) * 0.2f / (animTime * animTime);
                zi_2d_i_x.AddKey(curr * frameTime, GetUVScale(currMult, horizArea));
                zi_2d_i_y.AddKey(curr * frameTime, GetUVScale(currMult, horizArea));
                zi_2d_o_x.AddKey(curr * frameTime, GetUVOffset(currMult, horizArea));
                zi_2d_o_y.AddKey(curr * frameTime, GetUVOffset(currMult, horizArea));
            }

            ac.SetCurve(string.Empty, typeof(Material), "_MainTex.scale.x", zi_2d_i_x);
            ac.SetCurve(string.Empty, typeof(Material), "_MainTex.scale.y", zi_2d_i_y);
            ac.SetCurve(string.Empty, typeof(Material), "_MainTex.offset.x", zi_2d_o_x);
            ac.SetCurve(string.Empty, typeof(Material), "_MainTex.offset.y", zi_2d_o_y);
        }

        /// <summary>
        /// Returns the UV tiling that maps a size-wide area onto targetSize; for 480 onto 960 it is
        /// 0.5. targetSize is never 0 in the zoom clips because i starts at 1.
        /// </summary>
        private float GetUVScale(float targetSize, float size)
        {
            return size / targetSize;
        }

        /// <summary>
        /// Offset that keeps the sampled UV window centred on 0.5: with a scale of 0.5 the offset
        /// is 0.25, so the window spans 0.25 to 0.75.
        /// </summary>
        private float GetUVOffset(float targetSize, float size)
        {
            return 0.5f - (size / targetSize) * 0.5f;
        }

        /// <summary>
        /// Mirror of the zoom-in: i counts up from 1 to iter, so for animTime 1.2 the scale falls
        /// from 864 to about 0.63 over the same 37 keys spaced 1/30 s apart.
        /// </summary>
        private void AddTransZoomOutCurvesToClip(AnimationClip ac, int type, float width, float height, float animTime)
        {
            AnimationCurve zo_2d_i_x = new AnimationCurve();
            AnimationCurve zo_2d_i_y = new AnimationCurve();
            AnimationCurve zo_2d_o_x = new AnimationCurve();
            AnimationCurve zo_2d_o_y = new AnimationCurve();

            float horizArea = 480.0f;
			float frameTime = 0.033333335f;

            int iter = (int)((animTime * 30.0f) + 1.0f);

            int mult = 2;

            float currMult = 0.0f;
            int i = 0;
            for (int curr = 0; curr < iter; ++curr)
            {
                i = curr + 1;
                currMult = (1.0f * ((i * mult) * (i * mult))) * 0.2f / (animTime * animTime);
                zo_2d_i_x.AddKey(curr * frameTime, GetUVScale(currMult, horizArea));
                zo_2d_i_y.AddKey(curr * frameTime, GetUVScale(currMult, horizArea));
                zo_2d_o_x.AddKey(curr * frameTime, GetUVOffset(currMult, horizArea));
                zo_2d_o_y.AddKey(curr * frameTime, GetUVOffset(currMult, horizArea));
            }
            
            ac.SetCurve(string.Empty, typeof(Material), "_MainTex.scale.x", zo_2d_i_x);
            ac.SetCurve(string.Empty, typeof(Material), "_MainTex.scale.y", zo_2d_i_y);
            ac.SetCurve(string.Empty, typeof(Material), "_MainTex.offset.x", zo_2d_o_x);
            ac.SetCurve(string.Empty, typeof(Material), "_MainTex.offset.y", zo_2d_o_y);
        }

        /// <summary>
        /// Alpha follows (1 - t)^2 at quarter steps: 1, 0.5625, 0.25, 0.0625 and 0. For
        /// LVL_TRANS_FADE_OUT, with animTime 1.2, the object is fully transparent at 1.2 s.
        /// </summary>
        private void AddTransFadeOutCurvesToClip(AnimationClip ac, int type, float width, float height, float animTime)
        {
            AnimationCurve fo_2d_a = new AnimationCurve();

            fo_2d_a.AddKey(0.0f, 1.0f);
            fo_2d_a.AddKey(animTime * 0.25f, 0.5625f);
            fo_2d_a.AddKey(animTime * 0.5f, 0.25f);
            fo_2d_a.AddKey(animTime * 0.75f, 0.0625f);
            fo_2d_a.AddKey(animTime, 0.0f);

            ac.SetCurve(string.Empty, typeof(Material), "_Color.a", fo_2d_a);
        }

        /// <summary>
        /// Alpha follows the square root of t at quarter steps: 0, 0.5, about 0.707, about 0.866
        /// and 1, reaching full opacity at animTime (0.5 s for LVL_TRANS_FADE_IN).
        /// </summary>
        private void AddTransFadeInCurvesToClip(AnimationClip ac, int type, float width, float height, float animTime)
        {
            AnimationCurve fi_2d_a = new AnimationCurve();

            fi_2d_a.AddKey(0.0f, 0.0f);
            fi_2d_a.AddKey(animTime * 0.25f, Mathf.Sqrt(0.25f));
            fi_2d_a.AddKey(animTime * 0.5f, Mathf.Sqrt(0.5f));
            fi_2d_a.AddKey(animTime * 0.75f, Mathf.Sqrt(0.75f));
            fi_2d_a.AddKey(animTime, 1.0f);

            ac.SetCurve(string.Empty, typeof(Material), "_Color.a", fi_2d_a);
        }

        /// <summary>
        /// Shrinks from full size to a resting 90%: z dips to 0.81, rebounds to 0.954, and settles
        /// at 0.9 of height by animTime. For width 100, x keys are 100 at 0 s, 99 at 0.1 s, 81 at
        /// 0.275 s and 90 from 0.8 s.
        /// </summary>
        private void AddPop2DPressCurvesToClip(AnimationClip ac, int type, float width, float height, float animTime)
        {
            AnimationCurve pop_2d_x = new AnimationCurve();
            AnimationCurve pop_2d_y = new AnimationCurve();
            AnimationCurve pop_2d_z = new AnimationCurve();

            pop_2d_y.AddKey(0.0f, 1.0f);
            pop_2d_y.AddKey(0.1f, 1.0f);

            float offset = 0.1f;

            // press is the starting scale factor and pressed the resting one; the depress builder
            // swaps them so it runs back from 0.9 to 1.0.
            float pressed = 0.9f;
            float press = 1.0f;

            pop_2d_z.AddKey(0.0f, (press*1.0f + pressed*0.0f) * height);
            pop_2d_z.AddKey(animTime * 0.25f, pressed * 0.9f * height);
            pop_2d_z.AddKey(animTime * 0.50f, pressed * 1.06f * height);
            pop_2d_z.AddKey(animTime * 0.60f, pressed * 0.96f * height);
            pop_2d_z.AddKey(animTime * 0.70f, pressed * 1.02f * height);
            pop_2d_z.AddKey(animTime * 0.80f, pressed * 0.99f * height);
            pop_2d_z.AddKey(animTime * 0.90f, pressed * 1.01f * height);
            pop_2d_z.AddKey(animTime, pressed * 1.0f * height);
            pop_2d_z.AddKey(animTime + offset, pressed * 1.0f * height);

            pop_2d_x.AddKey(0.0f, (press * 1.0f + pressed * 0.0f) * width);
            pop_2d_x.AddKey(offset, (press * 0.9f + pressed * 0.1f) * width);
            pop_2d_x.AddKey(animTime * 0.25f + offset, pressed * 0.9f * width);
            pop_2d_x.AddKey(animTime * 0.50f + offset, pressed * 1.06f * width);
            pop_2d_x.AddKey(animTime * 0.60f + offset, pressed * 0.96f * width);
            pop_2d_x.AddKey(animTime * 0.70f + offset, pressed * 1.02f * width);
            pop_2d_x.AddKey(animTime * 0.80f + offset, pressed * 0.99f * width);
            pop_2d_x.AddKey(animTime * 0.90f + offset, pressed * 1.01f * width);
            pop_2d_x.AddKey(animTime + offset, pressed * 1.0f * width);

            ac.SetCurve(string.Empty, typeof(Transform), "localScale.x", pop_2d_x);
            ac.SetCurve(string.Empty, typeof(Transform), "localScale.y", pop_2d_y);
            ac.SetCurve(string.Empty, typeof(Transform), "localScale.z", pop_2d_z);
        }

        /// <summary>
        /// Grows from 90% back to full size with an overshoot to 110%. x starts at 0.9, reaches
        /// 0.91 at the offset (0.9 * 0.9 + 0.1) and then follows z, delayed by 0.1 s.
        /// </summary>
        private void AddPop2DDepressCurvesToClip(AnimationClip ac, int type, float width, float height, float animTime)
        {
            AnimationCurve pop_2d_x = new AnimationCurve();
            AnimationCurve pop_2d_y = new AnimationCurve();
            AnimationCurve pop_2d_z = new AnimationCurve();

            pop_2d_y.AddKey(0.0f, 1.0f);
            pop_2d_y.AddKey(0.1f, 1.0f);

            float offset = 0.1f;

            float pressed = 1.0f;
            float press = 0.9f;

            pop_2d_z.AddKey(0.0f, (press * 1.0f + pressed * 0.0f) * height);
            pop_2d_z.AddKey(animTime * 0.25f, pressed * 1.1f * height);
            pop_2d_z.AddKey(animTime * 0.50f, pressed * 0.94f * height);
            pop_2d_z.AddKey(animTime * 0.60f, pressed * 1.04f * height);
            pop_2d_z.AddKey(animTime * 0.70f, pressed * 0.98f * height);
            pop_2d_z.AddKey(animTime * 0.80f, pressed * 1.01f * height);
            pop_2d_z.AddKey(animTime * 0.90f, pressed * 0.99f * height);
            pop_2d_z.AddKey(animTime, pressed * 1.0f * height);
            pop_2d_z.AddKey(animTime + offset, pressed * 1.0f * height);

            pop_2d_x.AddKey(0.0f, (press * 1.0f + pressed * 0.0f) * width);
            pop_2d_x.AddKey(offset, (press * 0.9f + pressed * 0.1f) * width);
            pop_2d_x.AddKey(animTime * 0.25f + offset, pressed * 1.1f * width);
            pop_2d_x.AddKey(animTime * 0.50f + offset, pressed * 0.94f * width);
            pop_2d_x.AddKey(animTime * 0.60f + offset, pressed * 1.04f * width);
            pop_2d_x.AddKey(animTime * 0.70f + offset, pressed * 0.98f * width);
            pop_2d_x.AddKey(animTime * 0.80f + offset, pressed * 1.01f * width);
            pop_2d_x.AddKey(animTime * 0.90f + offset, pressed * 0.99f * width);
            pop_2d_x.AddKey(animTime + offset, pressed * 1.0f * width);

            ac.SetCurve(string.Empty, typeof(Transform), "localScale.x", pop_2d_x);
            ac.SetCurve(string.Empty, typeof(Transform), "localScale.y", pop_2d_y);
            ac.SetCurve(string.Empty, typeof(Transform), "localScale.z", pop_2d_z);
        }

        /// <summary>
        /// Ease-out path: 60% of the distance at 20% of the time, then 84%, 93.6%, an overshoot to
        /// 100.2% at 80%, and rest from 84%. With height 40 and animTime 0.4, z goes 520 at 0 s,
        /// 232 at 0.08 s, and 40 from 0.336 s on; y is held at the object's current
        /// localPosition.y.
        /// </summary>
        private void AddMoveFromCurvesToClip(AnimationClip ac, GameObject go, int type, float xFrom, float zFrom, float xTo, float zTo, float animTime)
        {
            AnimationCurve move_z_from_520_x = new AnimationCurve();
            AnimationCurve move_z_from_520_y = new AnimationCurve();
            AnimationCurve move_z_from_520_z = new AnimationCurve();

            move_z_from_520_y.AddKey(0.0f, go.transform.localPosition.y);
            move_z_from_520_y.AddKey(0.1f, go.transform.localPosition.y);

            float dif_z = zTo - zFrom;
            float dif_x = xTo - xFrom;

            move_z_from_520_z.AddKey(0.0f, zFrom + dif_z * 0.0f);
            move_z_from_520_z.AddKey(animTime * 0.20f, zFrom + dif_z * 0.60f);
            move_z_from_520_z.AddKey(animTime * 0.40f, zFrom + dif_z * 0.84f);
            move_z_from_520_z.AddKey(animTime * 0.60f, zFrom + dif_z * 0.936f);
            move_z_from_520_z.AddKey(animTime * 0.80f, zFrom + dif_z * 1.002f);
            move_z_from_520_z.AddKey(animTime * 0.84f, zFrom + dif_z * 1.0f);
            move_z_from_520_z.AddKey(animTime, zFrom + dif_z * 1.0f);

            move_z_from_520_x.AddKey(0.0f, xFrom + dif_x * 0.0f);
            move_z_from_520_x.AddKey(animTime * 0.20f, xFrom + dif_x * 0.60f);
            move_z_from_520_x.AddKey(animTime * 0.40f, xFrom + dif_x * 0.84f);
            move_z_from_520_x.AddKey(animTime * 0.60f, xFrom + dif_x * 0.936f);
            move_z_from_520_x.AddKey(animTime * 0.80f, xFrom + dif_x * 1.002f);
            move_z_from_520_x.AddKey(animTime * 0.84f, xFrom + dif_x * 1.0f);
            move_z_from_520_x.AddKey(animTime, xFrom + dif_x * 1.0f);

            ac.SetCurve(string.Empty, typeof(Transform), "localPosition.x", move_z_from_520_x);
            ac.SetCurve(string.Empty, typeof(Transform), "localPosition.y", move_z_from_520_y);
            ac.SetCurve(string.Empty, typeof(Transform), "localPosition.z", move_z_from_520_z);
        }

        /// <summary>
        /// Ease-in path: the fraction of the distance covered is t squared after a small 0.5% step
        /// backward at 4% of the time. With height 40 and animTime 0.4, z is 37.6 at 0.016 s, 59.2
        /// at 0.08 s and 520 at 0.4 s; x does not move because xFrom equals xTo.
        /// </summary>
        private void AddMoveToCurvesToClip(AnimationClip ac, GameObject go, int type, float xFrom, float zFrom, float xTo, float zTo, float animTime)
        {
            AnimationCurve move_z_to_520_x = new AnimationCurve();
            AnimationCurve move_z_to_520_y = new AnimationCurve();
            AnimationCurve move_z_to_520_z = new AnimationCurve();

            move_z_to_520_y.AddKey(0.0f, go.transform.localPosition.y);
            move_z_to_520_y.AddKey(0.1f, go.transform.localPosition.y);

            float dif_z = zTo - zFrom;
            float dif_x = xTo - xFrom;

            move_z_to_520_z.AddKey(0.0f, zFrom + dif_z * 0.0f);
            move_z_to_520_z.AddKey(animTime * 0.04f, zFrom + dif_z * -0.005f);
            move_z_to_520_z.AddKey(animTime * 0.2f, zFrom + dif_z * 0.2f * 0.2f);
            move_z_to_520_z.AddKey(animTime * 0.4f, zFrom + dif_z * 0.4f * 0.4f);
            move_z_to_520_z.AddKey(animTime * 0.6f, zFrom + dif_z * 0.6f * 0.6f);
            move_z_to_520_z.AddKey(animTime * 0.8f, zFrom + dif_z * 0.8f * 0.8f);
            move_z_to_520_z.AddKey(animTime, zFrom + dif_z * 1.0f);

            move_z_to_520_x.AddKey(0.0f, xFrom + dif_x * 0.0f);
            move_z_to_520_x.AddKey(animTime * 0.04f, xFrom + dif_x * -0.005f);
            move_z_to_520_x.AddKey(animTime * 0.2f, xFrom + dif_x * 0.2f * 0.2f);
            move_z_to_520_x.AddKey(animTime * 0.4f, xFrom + dif_x * 0.4f * 0.4f);
            move_z_to_520_x.AddKey(animTime * 0.6f, xFrom + dif_x * 0.6f * 0.6f);
            move_z_to_520_x.AddKey(animTime * 0.8f, xFrom + dif_x * 0.8f * 0.8f);
            move_z_to_520_x.AddKey(animTime, xFrom + dif_x * 1.0f);

            ac.SetCurve(string.Empty, typeof(Transform), "localPosition.x", move_z_to_520_x);
            ac.SetCurve(string.Empty, typeof(Transform), "localPosition.y", move_z_to_520_y);
            ac.SetCurve(string.Empty, typeof(Transform), "localPosition.z", move_z_to_520_z);
        }
    }
}
