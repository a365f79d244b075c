using Telrotra.Utils.Extensions;
using Telrotra.Utils.Logging;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace Telrotra.Utils.UI
{
    /// <summary>
    /// Text supporting inserting unique objects after each tag found modifying the GameObject's RectTransform.
    /// The object with the tag must inherit from this class and overwrite <see cref="UseObjectFormatting"/> and <see cref="InstantiateObject"/>.
    /// 
    /// <example>We support the following tags:
    /// <br>Tag to scale GameObject: <obj src="some-key" charsWide="1" scale="0.7071 " insertFullBlockCharacters="true" /></br>
    /// <br>- 'src' is the identifier used to Instantiate a new unique object with a matching key.</br>
    /// <br>- 'charsWide' specifies how many characters of whitespace the UI element will encompass. If <see cref="insertFullBlockCharacters"/> is true, it will insert enough full block characters after in the string. This tag will determine how wide the UI text area allocated will be due to the GameObject size. </br>
    /// <br>- 'scale' determines the scale of the object.</br>
    /// <br>- <see cref="insertFullBlockCharacters"/> determines whether to insert full block characters to reserve space for the GameObject when rendered by Unity text. charsWide determines how many full blocks characters to insert.</br>
    /// <br />The resulting string: particle item
    /// <br />Original string: "particle &lt;obj src=&quot;spark-emitter&quot; charsWide=&quot;1&quot; scale=&quot;0.10 &quot; insertFullBlockCharacters=&quot;true&quot; /&gt;&#32;item"
    /// <br />New string: "particle █ item".
    /// </example>
    /// </summary>
    public abstract class TextWithObject : Text
    {
        //
        // Data structures.
        //

        /// <summary>
        /// Data structure containing all data parsed from the object tag regex match.
        /// </summary>
        public struct ObjectTagData
        {
            /// <summary>
            /// Character indices in the text after tags are removed; one entry per reserved
            /// character, so the length equals CharacterWidth.
            /// </summary>
            public readonly string ObjectKey;
            public readonly int CharacterWidth;
            public readonly float Scale;
            public readonly bool UsesFullBlockCharacters;
            public readonly int[] Positions;

            public ObjectTagData(string objectKey, int charWidth, float scale, bool usesFullBlockCharacters, int[] positions)
            {
                this.ObjectKey = objectKey;
                this.CharacterWidth = charWidth;
                this.Scale = scale;
                this.UsesFullBlockCharacters = usesFullBlockCharacters;
                this.Positions = positions;
            }
        }

        // Stores the information about the tags matched with a regex pattern search.
        // Tags are filled when 'text' property is set.
        private List<ObjectTagData> tags = new List<ObjectTagData>();
        public IEnumerable<ObjectTagData> Tags { get { return this.tags; } }

        //
        // Fields.
        //

        // Determines if this component uses formatting object tags.
        protected abstract bool UseObjectFormatting { get; }

        // Regex pattern to find the object format tags.
        private readonly Regex objectTagRegex = new Regex(@"<obj src=""([\w-]+)"" charsWide=""(\d+)"" scale=""(\d*\.?\d+)"" insertFullBlockCharacters=""([\w-]+)"" />", RegexOptions.Multiline);

        // Character for inserting full block characters to help reserve extra space for objects.
        protected readonly string fullBlockChar = Char.ConvertFromUtf32(9608);
        /// <summary>
        /// A new Regex is built on every read of this property.
        /// </summary>
        private Regex fullBlockRegex { get { return new Regex(this.fullBlockChar, RegexOptions.Multiline); } }

        // Dictionaries containing instances of the created objects the tags specified.
        // The key is the object key used for instantiating the object.
        protected readonly Dictionary<string, GameObject> objectInstances = new Dictionary<string, GameObject>();
        protected Dictionary<string, GameObject> recycleObjectInstances = new Dictionary<string, GameObject>();

        // Allows the main thread to invoke commands.
        private readonly Queue<Action> commandQueue = new Queue<Action>();

        public override string text
        {
            get { return base.text; }
            set
            {
                string txt = value;

                this.tags.Clear();

                // Search for tags in the new string and add them to the tags dictionary.
                if (Application.isPlaying && this.UseObjectFormatting)
                {
                    // Match.Index refers to the original string, but earlier tags were already
                    // removed. Each processed tag shifts later text left by its length minus any
                    // blocks inserted. For example, an 80-character tag with charsWide 1 and
                    // blocks shifts the next tag by 79.
                    int charOffset = 0;
                    foreach (Match match in this.objectTagRegex.Matches(txt))
                    {
                        if (!match.Success) continue;

                        string src = match.Groups[1].Value;
                        // The regex only captures digits here, so Int32.Parse fails only on
                        // overflow. Group 4 accepts any word, and Boolean.Parse throws unless it
                        // is "true" or "false", in any case.
                        int charCount = Int32.Parse(match.Groups[2].Value);
                        float scale = Single.Parse(match.Groups[3].Value, System.Globalization.CultureInfo.InvariantCulture);
                        bool insertFullBlockChars = Boolean.Parse(match.Groups[4].Value);

                        // Figure out where the characters should be contained.
                        var pos = match.Index - charOffset;
                        txt = txt.Remove(pos, match.Length);

                        // Check if we need to insert block characters.
                        var numChars = new int[charCount];
                        // Positions run from pos to pos+charCount-1. Each block is inserted at
                        // pos, so they stack in that same span. A charsWide of 0 reserves nothing
                        // and gives an empty Positions array.
                        for (int i = 0; i < charCount; ++i)
                        {
                            numChars[i] = pos + i;

                            if (insertFullBlockChars)
                                txt = txt.Insert(pos, this.fullBlockChar);
                        }

                        this.tags.Add(new ObjectTagData(src, charCount, scale, insertFullBlockChars, numChars));

                        // Adjust offset based on tag added.
                        charOffset += (match.Length - (insertFullBlockChars ? charCount : 0));
                    }
                }
                // Alternative text object, where the full block tags are already in the text.
                else if (Application.isPlaying && value.Contains(this.fullBlockChar))
                {
                    // Blocks already present become one tag each, with an empty key. They are
                    // hidden in the mesh, but no object is created for them.
                    foreach (Match match in this.fullBlockRegex.Matches(txt))
                    {
                        if (!match.Success) continue;

                        this.tags.Add(new ObjectTagData("", 1, 1f, true, new int[] { match.Index }));
                    }

                    this.SetVerticesDirty();
                }

                // Tags are cleared on every set. In edit mode, and with no formatting and no
                // blocks, the text is stored unchanged and no tags remain.
                base.text = txt;
            }
        }

        // Force apply tags.
        public void ForceTags(List<ObjectTagData> tags)
        {
            // Equal count and per-tag Contains means order is ignored. Struct equality compares
            // Positions arrays by reference, so tags parsed again never match an earlier list.
            bool hasSameTags = tags.Count == this.tags.Count;
            if (hasSameTags)
            {
                foreach (ObjectTagData tag in tags)
                {
                    if (!this.tags.Contains(tag))
                    {
                        hasSameTags = false;
                        break;
                    }
                }
            }

            if (hasSameTags)
                return;

            this.tags.Clear();
            foreach (ObjectTagData tag in tags)
                this.tags.Add(tag);
        }

        private RectTransform trans;

        protected override void Start()
        {
            base.Start();

            // Cached here because CreateObject parents new objects to it. Objects created before
            // Start get a null parent.
            this.trans = GetComponent<RectTransform>();
        }

        // Sets the vertex data for our mesh.
        // Also calculates vertex data for the object(s) we are spawning, by doing it here
        // we hitch-hike on when the event triggers, restrictions: UpdateGeometry is not allowed to access 
        // the main-thread, so we create commands on the command queue that the main-thread can run on Update.
        protected override void OnPopulateMesh(VertexHelper vh)
        {
            base.OnPopulateMesh(vh);

            // Exit if during editing.
            if (!Application.isPlaying)
            {
                return;
            }

            // Commands not yet run from an earlier rebuild are dropped; this rebuild enqueues a
            // full new set.
            this.commandQueue.Clear();

            // Make sure we clear the remaining objects after we remove the tags through the text property.
            this.recycleObjectInstances = new Dictionary<string, GameObject>(this.objectInstances);
            this.objectInstances.Clear();

            // Exit if we have no tags, but after we have cleared old instances.
            if (tags.Count == 0)
            {
                DestroyRecycledObjects();
                return;
            }

            var vbo = new List<UIVertex>();
            // The stream is a triangle list of 6 vertices per character quad. Colors are edited in
            // place and the mesh is rebuilt from the list.
            vh.GetUIVertexStream(vbo);

            ProcessVertexStream(vbo);

            vh.Clear();

            vh.AddUIVertexTriangleStream(vbo);
        }

        // Process the vertex stream.
        // Iterates through the positions from each tag's data then processes any tags and makes a new mesh with queued actions to execute on the command queue.
        private void ProcessVertexStream(List<UIVertex> vbo)
        {
            // Go through each triangle vertex position and do a check to see if we must modify it.
            for (int vboIndex = 0; vboIndex < vbo.Count; vboIndex++)
            {
                // 1 character is 6 vertices.
                var vboPositionIndex = vboIndex / 6;

                // Check each tag and modify the vbo vertex data.
                foreach (ObjectTagData tag in tags)
                {
                    bool isVboPosAndTagPosEqual = tag.Positions.Contains(vboPositionIndex);

                    if (isVboPosAndTagPosEqual)
                    {
                        // Set full block characters to invisible.
                        // We can't simply remove the characters, as we have saved their index position.
                        // Removing byte sequences changes the index position due to encodings, eg. a char is 2 bytes etc.
                        var vertexData = vbo[vboIndex];

                        // Only full block glyphs are made transparent. Other characters inside the
                        // reserved span stay visible.
                        if (text[vboPositionIndex].ToString() == fullBlockChar)
                            vertexData.color = new Color32(0, 0, 0, 0);

                        vbo[vboIndex] = vertexData;

                        // Create object if it has a GameObject key.
                        bool createGameObject =
                            string.IsNullOrEmpty(tag.ObjectKey) == false &&
                            tag.Positions[0] == vboPositionIndex &&
                            vboIndex % 6 == 0;

                        if (!createGameObject) continue;

                        // Get the rect of the characters that are located in the whitespace declared by the tag's 'charWidth' attribute.
                        // Pass it to the CreateObject method which will resize the instantiated object and also give it its reserved space to show in.

                        // The vbo index starting position of the tag.
                        int vboBeginTagPosition = vboIndex + 4; // At index+4, as it arranges vertices in a clockwise manner.

                        // The vbo index end position of the last character contained by the tag's 'charWidth' attribute.
                        int vboEndTagPosition = vboIndex + tag.Positions.Length * 6 - 1;

                        // Edge case checks. This seems to fail sometimes for some reason if the tag is at the end of the text while autosizing.
                        bool isVboCountTooSmall = vbo.Count <= vboBeginTagPosition || vbo.Count <= vboEndTagPosition;
                        if (isVboCountTooSmall)
                            continue;

                        // At this point we are certain the tag has data which the vbo also has so we can use it to calculate extents for the object.

                        // Find the vertices which encompasses the box used for the reserving whitespace of the tag.
                        float maxY = vertexData.position.y;
                        float minY = vertexData.position.y;
                        float minX = vertexData.position.x;
                        float maxX = vertexData.position.x;
                        for (int cornerIndex = vboIndex + 1; cornerIndex <= vboEndTagPosition; cornerIndex++)
                        {
                            var corner = vbo[cornerIndex];
                            if (corner.position.y > maxY) maxY = corner.position.y;
                            if (corner.position.y < minY) minY = corner.position.y;
                            if (corner.position.x < minX) minX = corner.position.x;
                            if (corner.position.x > maxX) maxX = corner.position.x;
                        }

                        var lowerLeft = new Vector2(minX, minY);
                        var upperRight = new Vector2(maxX, maxY);

                        // Enqueue event which will be executed on the main thread during MonoBehaviour update to instantiate the object safely.
                        this.commandQueue.Enqueue(() =>
                        {
                            var scale = new Vector2(tag.Scale, tag.Scale);
                            var createdObject = CreateObject(lowerLeft, upperRight, scale, tag.ObjectKey);
                            if (createdObject != null)
                                this.objectInstances.Add(tag.ObjectKey, createdObject);
                        });
                    }
                }
            }

            // We remove any objects which were left in previous instances if they haven't already been removed by text being replaced.
            DestroyRecycledObjects();
        }

        private void DestroyRecycledObjects()
        {
            foreach (KeyValuePair<string, GameObject> item in recycleObjectInstances)
            {
                // Queued after any creations, so destruction runs later in the same Update.
                this.commandQueue.Enqueue(() => { Destroy(item.Value); });
            }
            recycleObjectInstances.Clear();
        }

        // Handles executing commands in a command queue (because vertex building is in a non-main thread).
        protected virtual void Update()
        {
            // Runs every queued command each frame, including commands queued by a command.
            while (this.commandQueue.Count > 0)
            {
                var action = this.commandQueue.Dequeue();
                action.Invoke();
            }
        }

        // Create an object at a specified rect, rect is defined by lowerLeft and upper right vectors.
        private GameObject CreateObject(Vector2 lowerLeft, Vector2 upperRight, Vector2 scale, string objectKey)
        {
            // Instantiate gameobject.
            GameObject instantiatedGameObject = null;
            // A recycled object is returned as is, without being moved to the new box.
            if (this.recycleObjectInstances.ContainsKey(objectKey))
            {
                var recycledObject = this.recycleObjectInstances[objectKey];
                this.recycleObjectInstances.Remove(objectKey);
                return recycledObject;
            }

            instantiatedGameObject = InstantiateObject(objectKey);

            // Exit if false.
            if (!instantiatedGameObject) return null;

            // Set (transform) parent of the gameobject.
            RectTransform rect = instantiatedGameObject.GetComponent<RectTransform>();

            if (rect == null)
            {
                LogUtil.Error("[UI]", this, "Object doesn't have a RectTransform.");
            }
            else
            {
                rect.SetParent(this.trans);
                rect.localPosition = Vector3.zero;
                rect.localScale = Vector3.one;
                rect.localRotation = new Quaternion(0, 0, 0, 0);
                // Anchoring at the parent's pivot puts the offsets in the same pivot-relative
                // space as the mesh vertices.
                rect.anchorMin = this.trans.pivot;
                rect.anchorMax = this.trans.pivot;

                // The box grows or shrinks around its center. A width of 20 at scale 1.5 gives
                // xBias 5, so the object spans 30. At scale 0.5 it gives -5, so the object spans
                // 10.
                float xBias = ((upperRight.x - lowerLeft.x) * (scale.x - 1) * 0.5f);
                float yBias = ((upperRight.y - lowerLeft.y) * (scale.y - 1) * 0.5f);

                rect.offsetMin = new Vector2(lowerLeft.x - xBias, lowerLeft.y - yBias);
                rect.offsetMax = new Vector2(upperRight.x + xBias, upperRight.y + yBias);
            }

            return instantiatedGameObject;
        }
        
        #region To be overridden methods

        protected abstract GameObject InstantiateObject(string key);

        #endregion
    }
}
