/*
 * Holds the UI pieces of a web view screen and turns a RectTransform's on-screen area into pixel
 * margins, which it publishes through RequestMarginsEvent. SetNewUISet must be called before
 * SetCustomMargins or EnableErrorUI, since both use the fields it fills. SafeDestroy only
 * re-enables the player camera.
 */
using Telrotra.Utils.Flow;
using Telrotra.Utils.TimeKeeping;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Turtles
{
    public class WebViewObjectWrapper
    {
        public delegate void MarginsEventData(int v1, int v2, int v3, int v4);
        public event MarginsEventData RequestMarginsEvent;

        private GameObject errorUIRoot = null;
        private RectTransform areaHTML = null;
        private Camera screenCamera = null;

        private PlayerCameraService playerCameraService = null;
        private ResolutionService resolutionService = null;


        public WebViewObjectWrapper(PlayerCameraService playerCameraService, ResolutionService resolutionService)
        {
            this.playerCameraService = playerCameraService;
            this.resolutionService = resolutionService;
        }

        public void SafeDestroy()
        {
            Debug.Log("SAVE DESTROY TURN VISIBILITY FALSE");
            playerCameraService.EnablePlayerCamera();
           
        }

        public void SetCustomMargins()
        {
            // Corners come from the rect's local extents transformed to world space: xMin/yMax for
            // the top-left and xMax/yMin for the bottom-right.
            Vector3 topLeft = areaHTML.TransformPoint(new Vector3(areaHTML.rect.xMin, areaHTML.rect.yMax));
            Vector3 botRight = areaHTML.TransformPoint(new Vector3(areaHTML.rect.xMax, areaHTML.rect.yMin));

            // World space to screen space
            topLeft = screenCamera.WorldToScreenPoint(topLeft);
            botRight = screenCamera.WorldToScreenPoint(botRight);

            // Screen space to screen space with webview's coordinate space (left-bottom origin).
            float newLeft = topLeft.x;
            // Screen points have a bottom-left origin, so the top and right margins are distances
            // from the top and right screen edges, while left and bottom are the raw coordinates.
            float newTop = Screen.height - topLeft.y;
            float newRight = Screen.width - botRight.x;
            float newBottom = botRight.y;

            Vector2 trueResolution = resolutionService.GetTrueResolution();

            // Ratio of the service's reported resolution to Unity's Screen size; a true height of
            // 2160 over a Screen.height of 1080 scales the vertical margins by 2.
            Vector2 targetRes = new Vector2(trueResolution.x / Screen.width, trueResolution.y / Screen.height);

            newLeft *= targetRes.x;
            newTop *= targetRes.y;
            newRight *= targetRes.x;
            newBottom *= targetRes.y;

            Debug.Log("True resolution: " + trueResolution);
            Debug.Log("Scaling " + targetRes);

            // Margins are sent in the order left, top, right, bottom, rounded to whole pixels;
            // nothing happens if no listener is subscribed.
            RequestMarginsEvent?.Invoke
            (
                Mathf.RoundToInt(newLeft),
                Mathf.RoundToInt(newTop),
                Mathf.RoundToInt(newRight),
                Mathf.RoundToInt(newBottom)
            );
        }

        public void SetNewUISet(GameObject errorUIRoot, RectTransform areaHTML, Camera screenCamera)
        {
            Debug.Log("received new UI");
            this.errorUIRoot = errorUIRoot;
            this.areaHTML = areaHTML;
            this.screenCamera = screenCamera;
        }

        public void EnableErrorUI(bool toEnable)
        {
            errorUIRoot.SetActive(toEnable);
        }
    }
}
