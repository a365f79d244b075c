/*
 * Scene bootstrap that shows a background graphic while ObbLoaderService loads the expansion data,
 * then removes the graphic and loads the next scene additively.
 */
namespace Telrotra.Utils.OBB
{
    using UnityEngine;
    using UnityEngine.SceneManagement;

    using Telrotra.Utils.Attributes;
    using Telrotra.Utils.Services;

    public class ObbLoaderStarter : MonoBehaviour
    {
        [SerializeField]
        private GameObject backgroundGraphicPrefab;
        [SerializeField]
        [Scene]
        private string nextSceneToLoad;

        private GameObject backgroundGraphic;

        protected void Awake()
        {
            // With no prefab assigned, nothing is instantiated and no load is started, so Continue
            // never runs from this component.
            if (backgroundGraphicPrefab != null)
            {
                backgroundGraphic = Instantiate(backgroundGraphicPrefab);
                GlobalServiceLocator.Instance.Get<ObbLoaderService>().Load(Continue);
            }
        }

        /// <summary>
        /// Runs as the loader's completion callback. The null check and reset keep it from
        /// destroying the graphic twice if it is called again.
        /// </summary>
        private void Continue()
        {
            if (backgroundGraphic != null)
            {
                Destroy(backgroundGraphic);
                backgroundGraphic = null;
            }

            SceneManager.LoadScene(nextSceneToLoad, LoadSceneMode.Additive);
        }
    }
}
