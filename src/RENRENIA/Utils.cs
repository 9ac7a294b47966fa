using System;
using System.Text;
using UnityEngine;

namespace RENRENIA {
    public class InvokeTimer {
        private float _nextInterval = 0.1f;
        private float _interval = 0.1f;
        /// <summary>
        /// Infinite by default, so the timer never completes unless duration is set.
        /// </summary>
        public float duration = float.PositiveInfinity;
        public bool preIntervalCall = false;
        public Action onComplete;
        public Action onInterval;
        public Action<string> onIntervalWithName;
        public Action<object> onIntervalWithObject;
        public Action<string> onCompleteWithName;
        public Action<object> onCompleteWithObject;
        public string idenName { get; set; }
        public object idenObject { get; set; }
        private bool _ignoreTimeScale = false;
        private float _timeElapsed = 0;
        public float elapsed => _timeElapsed;
        private bool _paused = false;
        public bool isPaused => _paused;
        public void Pause() => _paused = true;
        public void Resume() => _paused = false;
        public void Play() => Resume();

        /// <summary>
        /// Restarts the schedule from zero and unpauses; the argument replaces preIntervalCall.
        /// </summary>
        public void Restart(bool callOnIntervalFirst = false) {
            _nextInterval = _interval;
            _timeElapsed = 0f;
            _paused = false;
            preIntervalCall = callOnIntervalFirst;
        }

        /// <summary>
        /// Leaves the timer paused at zero with preIntervalCall cleared; Play then starts a fresh
        /// cycle.
        /// </summary>
        public void Stop() {
            Restart(false);
            Pause();
        }
        public float interval {
            get => _interval;
            // Rescheduling counts from zero, not from elapsed. Example: elapsed 2.5 and interval
            // set to 1 puts the next target at 1, so the timer fires on the next two Updates and
            // then again when elapsed reaches 3.
            set {
                _interval = value;
                _nextInterval = _interval;
            }
        }

        public bool ignoreTimeScale {
            get => _ignoreTimeScale;
            set => _ignoreTimeScale = value;
        }

        public void Update() {
            if (_paused) return;
            // Fires only while elapsed is still zero, which is the first Update after Restart. If
            // delta time is zero (timeScale 0 without ignoreTimeScale), elapsed stays zero and
            // this repeats every Update.
            if (_timeElapsed <= 0f && preIntervalCall) {
                onInterval?.Invoke();
                onIntervalWithName?.Invoke(idenName);
                onIntervalWithObject?.Invoke(idenObject);
            }
            
            _timeElapsed += _ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
            // At most one interval call per Update. Example: interval 0.1 and one frame of 0.35 s
            // give one call and a next target of 0.2, so the rest fire on following frames.
            if (_timeElapsed >= _nextInterval) {
                // Advancing from the target rather than from elapsed keeps calls on the 0.1, 0.2,
                // 0.3 grid without drift. It comes first, so a callback's Restart stands.
                _nextInterval += _interval;
                onInterval?.Invoke();
                onIntervalWithName?.Invoke(idenName);
                onIntervalWithObject?.Invoke(idenObject);
            }
            
            // Stop runs before the completion callbacks, so a callback can call Restart or Play to
            // loop. An interval due on the same frame fires first.
            if (_timeElapsed >= duration) {
                Stop();
                onComplete?.Invoke();
                onCompleteWithName?.Invoke(idenName);
                onCompleteWithObject?.Invoke(idenObject);
            }
        }
    }
    
    public class RandomIntervalInvokeTimer {
        public Action onComplete;
        private InvokeTimer          _timer  = new InvokeTimer();
        private bool                 _paused = false;
        private float                _min    = 0;
        private float                _max    = 0;
        public RandomIntervalInvokeTimer(float minInterval, float maxInterval) {
            _min                        = minInterval;
            _max                        = maxInterval;
            _timer.interval             = UnityEngine.Random.Range(_min, _max);
            // Every interval of the inner timer counts as one completion. The inner duration stays
            // infinite, so the inner onComplete never fires.
            _timer.onInterval           = Complete;
        }

        private void Complete() {
            onComplete?.Invoke();
            // A new random wait is drawn after each firing, and Restart zeroes elapsed, so each
            // wait is measured from the previous firing.
            _timer.interval = UnityEngine.Random.Range(_min, _max);
            _timer.Restart(false);
        }

        public void Update() {
            // Pausing here leaves the inner timer's own pause flag untouched; its elapsed time
            // simply stops accumulating.
            if (_paused) return;
            _timer.Update();
        }
        public void Pause() => _paused = true;
        public void Resume() => _paused = false;
        public void Play() => Resume();
    }

    public static class Util {
        /// <summary>
        /// Moves the pivot while keeping the rect in place. Example: size 100x50 and pivot
        /// (0.5,0.5) to (0,0) give an offset of (50,25), which is subtracted from localPosition.
        /// Assumes no local rotation or scale.
        /// </summary>
        public static void SetPivotPositionStays(this RectTransform rectTransform, Vector2 pivot) {
            // Calculate the Local Space offset of the pivot
            Vector3 localSpacePivotOffset = (rectTransform.pivot - pivot);
            
            // Use that offset (adjusted by the size) to adjust position of the pivot - making the position be the same as before
            localSpacePivotOffset.Scale(rectTransform.rect.size);
            
            // Set the new pivot wothin the rect transform
            rectTransform.pivot        =  pivot;
            rectTransform.localPosition -= localSpacePivotOffset;
        }
        private static StringBuilder _stringBuilder = new StringBuilder(16);
        public static string Crypt(string text) {
            return text;
        }
        
        /// <summary>
        /// 返回一个在两个角度范围内, 半径为1的随机二维坐标.
        /// </summary>
        /// <param name="fromInDegree"></param> 0~360
        /// <param name="toInDegree"></param> from~360
        public static Vector2 RangeVector2(float fromInDegree, float toInDegree) {
            // Angles are in degrees and sampled uniformly. Example: 0 to 90 yields a unit vector
            // from (1,0) through (0,1).
            var r = UnityEngine.Random.Range(fromInDegree * Mathf.Deg2Rad, toInDegree * Mathf.Deg2Rad);
            return new Vector2(Mathf.Cos(r), Mathf.Sin(r));
        }

        /// <summary>
        /// 返回一个半径为1的圆的随机坐标
        /// </summary>
        public static Vector2 UnitOnCircle() => RangeVector2(0f, 360f);

        /// <summary>
        /// 判断测试点是否在扇形范围内
        /// </summary>
        /// <param name="startPos"></param> 起点
        /// <param name="normalizedForward"></param> 朝向(方向向量)
        /// <param name="fovAngle"></param> 视角
        /// <param name="testPoint"></param> 测试点
        /// <returns>测试点是否在扇形范围内</returns>
        public static bool InFan(Vector3 startPos, Vector3 normalizedForward, float fovAngle, Vector3 testPoint) {
            // fovAngle is the half-angle on each side of forward, rotated about z, so this is an
            // XY-plane test; 30 gives a 60° wedge. Distance is ignored, edge points are excluded,
            // and the two half-plane checks form the sector only for fovAngle up to 90.
            var leftDir  = Quaternion.Euler(0, 0,  fovAngle) * normalizedForward;
            var rightDir = Quaternion.Euler(0, 0, -fovAngle) * normalizedForward;
            var dir      = testPoint - startPos;
            return Vector3.Cross(dir, leftDir).z  > 0
                && Vector3.Cross(dir, rightDir).z < 0;
        }
        
        /// <summary>
        /// 二阶贝塞尔曲线公式
        /// </summary>
        /// <param name="t"></param> 插值权重
        /// <param name="p0"></param> 开始点
        /// <param name="controlPoint"></param> 控制点
        /// <param name="p1"></param> 目标点
        public static Vector3 BezierPathQuad(float t, Vector3 p0, Vector3 controlPoint, Vector3 p1) { 
            // t runs 0 to 1. t=0 returns p0 and t=1 returns p1; t=0.5 weights p0, controlPoint and
            // p1 by 0.25, 0.5 and 0.25.
            float oneMinusT = 1f - t; 
            var   t2        = t  * t;
            return oneMinusT * oneMinusT * p0 + 2f * oneMinusT * t * controlPoint + t2 * p1;
        }
        
        /// <summary>
        /// 三阶贝塞尔曲线公式
        /// </summary>
        /// <param name="t"></param> 插值权重
        /// <param name="p0"></param> 开始点
        /// <param name="controlPoint0"></param> 控制点0
        /// <param name="controlPoint1"></param> 控制点1
        /// <param name="p1"></param> 目标点
        public static Vector3 BezierPathCubic(float t, Vector3 p0, Vector3 controlPoint0, Vector3 controlPoint1, Vector3 p1) { 
            // Weights at t=0.5 are 0.125, 0.375, 0.375 and 0.125; for any t they sum to 1.
            float oneMinusT = 1f - t; 
            var   t2        = t * t;
            var   omt2      = oneMinusT * oneMinusT;
            var   omt3      = omt2 * oneMinusT;
            var   t3        = t2   * t;
            return omt3 * p0
                 + 3f  * omt2 * t       * controlPoint0 
                 + 3f  * oneMinusT * t2 * controlPoint1 
                 + t3 * p1;
        }
        
        public static float LookRotation2D(Vector3 pos, Vector3 targetPos) {
            Vector2 diff  = targetPos - pos;
            // Atan2 gives -180 to 180 degrees, so the result lies in 180 to 540. Example: a target
            // straight below gives -90 + 360 = 270, and straight right gives 360, the same heading
            // as 0.
            return 360f + Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg;
        }
        
        /// <summary>
        /// Depth-first, with each parent's callback before its children's; root itself is not
        /// passed to the callback.
        /// </summary>
        public static void DescendantForEach(Transform root, Action<GameObject> callback) {
            foreach (Transform child in root) {
                callback(child.gameObject);
                if (child.childCount != 0) DescendantForEach(child, callback);
            }
        }
        
        public static int GetWeightedIndex(int[] weights) {
            int   index      = 0;               
            int sumAll = 0;          
            int i;
            
            for (i = 0; i < weights.Length; i++) {       
                sumAll += weights[i];                    
            }    
            
            // Integer Range excludes the max, so seed is in [0, sumAll). Example: for weights {1,
            // 3}, seed 0 picks 0 and seeds 1 to 3 pick 1. Zero weights are never picked; an empty
            // or all-zero array returns 0.
            int seed = UnityEngine.Random.Range(0, sumAll);
            int   sumInLoop = 0;                
            
            for (i = 0; i < weights.Length; i++) {       
                if (seed >= sumInLoop && seed < sumInLoop + weights[i]) {              
                    index = i;                 
                }                               
                
                sumInLoop += weights[i];         
            }    
            
            return index;
        }

        public static void DestroyAllChildren(Transform root) {
            if (root == null) return;
            for (int i = root.childCount - 1; i >= 0; i--) {
                // Destroy is deferred to the end of the frame, so these children are still counted
                // here.
                UnityEngine.Object.Destroy(root.GetChild(i).gameObject);
            }
            // Detaching sets childCount to zero right away, before the deferred Destroy removes
            // the objects.
            root.DetachChildren();
        }

        public static bool BoundsIsIntersected(Bounds left, Bounds right, float tolerant = 0f) {
            // Bounds is a struct copy, so the caller's bounds are unchanged. Expand grows the
            // total size, so each side gains tolerant/2 and a gap of up to tolerant counts as
            // touching; z is not expanded.
            left.Expand(new Vector3(tolerant, tolerant));
            right.Expand(new Vector3(tolerant, tolerant));
            return left.Intersects(right);
        }

        /// <summary>
        /// Counts the amount of corners of a RectTransform
        /// visible from the given camera.
        /// </summary>
        /// <param name="camera">
        /// Camera from which the visibility of the RectTransform
        /// is calculated.
        /// </param>
        /// <returns>
        /// Integer from 0 (not visible) to 4 (fully visible)
        /// </returns>
        private static int CountRectTransformCornersVisibleFrom(RectTransform rectTransform, Camera camera) {
            // Rect.Contains ignores z and treats the right and top edges as outside.
            Rect screenBounds = new Rect(0f, 0f, Screen.width, Screen.height);
            Vector3[] objectCorners = new Vector3[4];
            rectTransform.GetWorldCorners(objectCorners);

            int visibleCorners = 0;
            Vector3 tempScreenSpaceCorner; // Cached
            for (var i = 0; i < objectCorners.Length; i++) {
                // A null camera uses world corners directly as pixel coordinates, which is where a
                // Screen Space Overlay canvas places them. This path also logs every corner.
                if (camera != null) {

                    tempScreenSpaceCorner = camera.WorldToScreenPoint(objectCorners[i]); // Transform world space position of corner to screen space
                } else {
                    Debug.Log(rectTransform.gameObject.name + " :: " + objectCorners[i].ToString("F2"));
                    tempScreenSpaceCorner = objectCorners[i];
                }
                if (screenBounds.Contains(tempScreenSpaceCorner)) { // If the corner is inside the screen
                    visibleCorners++;
                }
            }

            return visibleCorners;
        }

        /// <summary>
        /// Determines if this RectTransform is fully visible in
        /// the specified camera.
        /// Works by checking if each of the RectTransform's
        /// corners are inside the cameras screen space.
        /// </summary>
        public static bool RectTransformIsFullyVisibleFrom(RectTransform rectTransform, Camera camera) {
            // Inactive objects count as not visible before any corner test.
            if (!rectTransform.gameObject.activeInHierarchy)
                return false;
            return CountRectTransformCornersVisibleFrom(rectTransform, camera) == 4; // True if all 4 corners are visible
        }

        /// <summary>
        /// Determines if this RectTransform is at least partially visible in
        /// the specified camera.
        /// Works by checking if each of the RectTransform's
        /// corners are inside the cameras screen space.
        /// </summary>
        public static bool RectTransformIsPartialVisibleFrom(RectTransform rectTransform, Camera camera) {
            if (!rectTransform.gameObject.activeInHierarchy)
                return false;
            return CountRectTransformCornersVisibleFrom(rectTransform, camera) > 0; // True if any of the corners is visible
        }
    }
    
}
