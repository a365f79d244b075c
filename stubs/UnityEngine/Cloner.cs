// Stand-in of the Unity engine: Instantiate copies a GameObject tree with its components and their serialized fields.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    internal static class Cloner
    {
        internal static Object Clone(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            switch (original)
            {
                case GameObject go:
                    return CloneGameObject(go, parent, worldPositionStays, position, rotation);
                case Component c:
                    GameObject copy = CloneGameObject(c.gameObject, parent, worldPositionStays, position, rotation, out var map);
                    return map[c];
                case ScriptableObject so:
                    ScriptableObject soCopy = ScriptableObject.Construct(so.GetType());
                    Serializer.CopyFields(so, soCopy, null);
                    soCopy.name = so.name + "(Clone)";
                    soCopy.SendCreated();
                    return soCopy;
                default:
                    // Any other kind of Object, such as a Material, throws here, whereas Unity's
                    // Instantiate can copy any Object.
                    throw new ArgumentException("Instantiate of " + original.GetType().Name + " is not supported by the stand-in.");
            }
        }

        static GameObject CloneGameObject(GameObject original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
            => CloneGameObject(original, parent, worldPositionStays, position, rotation, out _);

        static GameObject CloneGameObject(GameObject original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation,
            out Dictionary<Object, Object> map)
        {
            map = new Dictionary<Object, Object>();
            GameObject root = CopyTree(original, map);
            foreach (var pair in map)
                if (pair.Key is Component sourceComponent && !(sourceComponent is Transform))
                    Serializer.CopyFields(sourceComponent, pair.Value, map);
            root.name = original.name + "(Clone)";

            Transform rt = root.transform;
            Transform source = original.transform;
            if (parent == null || worldPositionStays)
            {
                // The copy starts where the original is in the world.
                rt.localPosition = source.position;
                rt.localRotation = source.rotation;
                rt.localScale = source.lossyScale;
            }
            if (parent != null)
            {
                Vector3 worldPos = rt.localPosition, worldScale = rt.localScale;
                Quaternion worldRot = rt.localRotation;
                rt.AttachTo(parent);
                if (worldPositionStays)
                {
                    rt.position = worldPos;
                    rt.rotation = worldRot;
                    Vector3 ps = parent.lossyScale;
                    rt.localScale = new Vector3(ps.x == 0 ? worldScale.x : worldScale.x / ps.x, ps.y == 0 ? worldScale.y : worldScale.y / ps.y, ps.z == 0 ? worldScale.z : worldScale.z / ps.z);
                }
            }
            if (position.HasValue) rt.position = position.Value;
            if (rotation.HasValue) rt.rotation = rotation.Value;

            bool asAsset = parent != null && parent.gameObject.isAsset;
            var scene = parent != null ? parent.gameObject.scene : SceneManagement.SceneManager.GetActiveScene();
            foreach (Transform t in rt.SelfAndDescendants())
            {
                GameObject go = t.gameObject;
                go.isAsset = asAsset;
                if (asAsset) continue;
                Engine.RegisterGameObject(go, scene);
                foreach (Component c in go.components)
                    if (c is MonoBehaviour mb) Engine.RegisterBehaviour(mb);
            }
            if (root.activeInHierarchy) Engine.Activate(root);
            return root;
        }

        /// <summary>Copies objects and components without registering them, so no message is sent before the fields are set.</summary>
        static GameObject CopyTree(GameObject original, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(original.name, true);
            if (original.transform is RectTransform sourceRect) copy.UseRectTransform().CopyRectFrom(sourceRect);
            copy.SetActiveSilently(original.activeSelf);
            copy.tag = original.tag;
            copy.layer = original.layer;
            copy.isStatic = original.isStatic;
            map[original] = copy;
            Transform source = original.transform;
            copy.transform.localPosition = source.localPosition;
            copy.transform.localRotation = source.localRotation;
            copy.transform.localScale = source.localScale;
            map[source] = copy.transform;
            foreach (Component c in original.components.ToArray())
            {
                if (c is Transform || c.isDestroyed) continue;
                Component cc = Component.Create(c.GetType());
                copy.AttachComponent(cc);
                if (c is Behaviour b) ((Behaviour)cc).SetEnabledSilently(b.enabled);
                map[c] = cc;
            }
            foreach (Transform child in source.children.ToArray())
            {
                GameObject childCopy = CopyTree(child.gameObject, map);
                childCopy.transform.AttachTo(copy.transform);
            }
            return copy;
        }
    }
}
