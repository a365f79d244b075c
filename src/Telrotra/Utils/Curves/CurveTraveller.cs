using UnityEngine;
using UnityEngine.Events;

namespace Telrotra.Utils.Curves
{
    /// <summary>
    /// Moves a transform along a curve.
    /// </summary>
    public class CurveTraveller : MonoBehaviour
    {
        /// <summary>
        /// The curve that this transform will follow.
        /// </summary>
        [SerializeField]
        private CompoundCurve  curve;

        /// <summary>
        /// The speed that the transform will move along the curve.
        /// </summary>
        [SerializeField]
        private float _speed;

        /// <summary>
        /// The number of iterations used to calculate arc length.
        /// </summary>
        [SerializeField]
        private int _precisionIterations = 12;

        /// <summary>
        /// Cached transform.
        /// </summary>
        private Transform _trans;

        /// <summary>
        /// Gets or sets the speed.
        /// </summary>
        /// <value>The speed.</value>
        public float speed
        {
            get
            {
                return _speed;
            }

            set 
            
            {
                _speed = value;
            }
        }
            
        public int precisionIterations 
        {
            get
            {
                return _precisionIterations;     
            }

            set 
            
            {
                _precisionIterations = value;
            }
        }


        //The parameter [0,1] along the total curve
        public float curveTime { get; private set; }

        /// <summary>
        /// Gets the cached transform.
        /// </summary>
        private Transform trans 
        {
            get 
            {
                // The transform is looked up only once and then reused every frame.
                if (_trans == null) 
                {
                    _trans = transform; 
                }

                return _trans;
            }
        }

        /// <summary>
        /// Update transform based on curve
        /// </summary>
        void Update() 
        {
            if(curve != null)
            {                
                // Dividing by the curve length turns distance into the [0,1] parameter, so speed
                // is in world units per second. For example, speed 2, length 10 and deltaTime 0.5
                // add 0.1.
                curveTime += Time.deltaTime * speed / curve.length;
                // Remaps curveTime to the curve's own parameter before evaluating, using
                // precisionIterations as the iteration count.
                var reparametrizedT = curve.Reparameterize(curveTime,precisionIterations);
                trans.position = curve.Evaluate(reparametrizedT);
                // The transform is aimed along the curve's tangent, so it faces its direction of
                // travel.
                trans.forward  = curve.Derivative(reparametrizedT);
                
            }
        }

    }
}
