/*
 * Static board helpers: one counts path tiles holding a cop, optionally of one cop type, and the
 * other is a coroutine that scales a transform along an animation curve.
 */
using BoardKings.Board.Data;
using BoardKings.Path.Data;
using BoardKings.Police;
using System.Collections;
using System.Linq;
using UnityEngine;
using BoardKings.Mingleboard.Data;

namespace BoardKings.Board {
    public static class BoardUtils {
        /// <summary>
        /// A null cop type counts every tile with a cop; a null board gives 0.
        /// </summary>
        public static int GetPoliceCount(BoardData boardData, CopType? whichCopType = null) {
            if(boardData == null) {
                return 0;
            }
            var policeStations = boardData.Tiles
                .Where(x => x.HasCop && (!whichCopType.HasValue || x.CopType == whichCopType.Value))
                .ToList();
            return policeStations.Count;
        }

        public static IEnumerator ScaleTween(Transform tweened, Vector3 fromScale, Vector3 toScale, AnimationCurve curve, float duration) {
            float startTime = Time.time;
            Vector3 delta = toScale - fromScale;
            float elapsed = 0;
            // The body runs at least once and the last pass sees progress at or above 1, e.g.
            // duration 0.5 and a frame at 0.52 evaluates the curve at 1.04.
            do {
                elapsed = Time.time - startTime;
                float progress01 = elapsed / duration;
                float easeValue01 = curve.Evaluate(progress01);
                var currentScale = fromScale + (delta * easeValue01);
                tweened.localScale = currentScale;
                yield return null;
            } while(elapsed < duration);
        }
    }
}
