/*
 * Plots a function inside a fixed 100-pixel square at (100,100): four lines draw the frame, then
 * consecutive function samples are joined by segments.
 */
using System;

using UnityEngine;

namespace Telrotra.Utils.UI {
    public static class GraphDrawer {
        public static void Draw(Func<float, float> function) {
            GUIUtils.DrawLine(new[] {
                new Vector2(100, 100), new Vector2(200, 100)
            });
            GUIUtils.DrawLine(new[] {
                new Vector2(200, 100), new Vector2(200, 200)
            });
            GUIUtils.DrawLine(new[] {
                new Vector2(200, 200), new Vector2(100, 200)
            });
            GUIUtils.DrawLine(new[] {
                new Vector2(100, 200), new Vector2(100, 100)
            });
            
            // Samples x in steps of 0.01, so the 99 segments span x from 0 to 0.99.
            for (int i = 0; i < 99; i++) {
                float x0 = i / 100f;
                float y0 = function(x0);
                float x1 = (i + 1) / 100f;
                float y1 = function(x1);
                
                // Maps x and y from 0..1 onto pixels 100..200, with y flipped so that y=1 is the
                // top edge. For example, y=0.25 gives 175. Values outside 0..1 are not clamped.
                GUIUtils.DrawLine(new[] {
                    new Vector2(100 + 100 * x0, 100 + 100 * (1 - y0)), new Vector2(100 + 100 * x1, 100 + 100 * (1 - y1))
                });
            }
        }
    }
}
