/*
 * Shows the frame rate on the attached TextMeshPro text, averaged over windows of just over half a
 * second of unscaled time so that Time.timeScale does not skew it. Awake fetches the thresholds
 * from the global service locator, and Update reads them at the end of each window. A change made
 * through ToggleDisplay shows at the next window end.
 */
using Telrotra.Utils.Services;
using TMPro;
using UnityEngine;

namespace Telrotra.Utils.Debugging
{
  public class FpsCounter : MonoBehaviour
  {
    protected const float UPDATE_INTERVAL = 0.5f;
    protected int framesCount;
    protected float framesTime;
    protected DebugToolsConfiguration config;

    protected TMP_Text text;
    protected bool isVisible = true;

    protected static readonly Color GOOD_COLOR = Color.green;
    protected static readonly Color WARN_COLOR = Color.yellow;
    protected static readonly Color FAIL_COLOR = Color.red;

    protected void Awake()
    {
      config = GlobalServiceLocator.Instance.Get<DebugToolsConfiguration>();
      text = GetComponent<TMP_Text>();
    }

    protected void Update()
    {
      framesCount++;
      framesTime += Time.unscaledDeltaTime;

      if (framesTime > UPDATE_INTERVAL)
      {
        if (isVisible)
        {
          // For example, 31 frames in 0.51 s gives about 60.78, shown green at or above GoodFps,
          // yellow at or above WarnFps, and red otherwise.
          float fps = framesCount / framesTime;
          text.text = string.Format("{0:F2} FPS", fps);
          if (fps >= config.GoodFps)
          {
            text.color = GOOD_COLOR;
          }
          else if (fps >= config.WarnFps)
          {
            text.color = WARN_COLOR;
          }
          else
          {
            text.color = FAIL_COLOR;
          }
        }
        else
        {
          text.text = "";
        }

        framesCount = 0;
        framesTime = 0;
      }
    }

    public void ToggleDisplay(bool? show = null)
      => isVisible = !show.HasValue ? !isVisible : show.Value;
  }
}
