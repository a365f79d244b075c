/*
 * Puts the entrance UI prefab under this transform at zero local offset and identity rotation,
 * then gives the zoom focus box to its ChallengeEntranceBehaviour as the camera focus renderer.
 */
using UnityEngine;

namespace Turtles
{
    public class ChallengeEntranceUISpawner : MonoBehaviour
    {
        [SerializeField] private GameObject userInterfacePrefab;
        [SerializeField] private MeshRenderer zoomFocusBox;

        public void Awake()
        {
            GameObject instance =Instantiate(userInterfacePrefab, transform, false);
            instance.transform.localPosition = Vector3.zero;
            instance.transform.localRotation = Quaternion.identity;
            instance.GetComponent<ChallengeEntranceBehaviour>().Renderer = zoomFocusBox;
        }
    }
}
