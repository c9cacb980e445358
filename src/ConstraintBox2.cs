/*
 * Keeps this object's box inside constraintBounds with an elastic border. After each motion update
 * announced under gameObject.name, ComputeConstraint measures the per-axis excess.
 * OnPositionChanged then clamps the excess to margin and pulls velocity back like a spring. When
 * the box comes back inside, the object either stops or takes a stored rebound velocity. The
 * exceeded and transition flags carry state from one update to the next.
 */
using UnityEngine;
using System.Collections;

using NorvaBex.Motion;
using NorvaBex.Utils;

class ConstraintBox2 : MonoBehaviour
{
	public Bounds constraintBounds = new Bounds();
	public Vector3 margin = Vector3.zero;
	public bool borderRebound = false;

	private MotionManager _motionManager;
	private bool exceeded = false;
	private bool transition = false;
	private bool shouldListen = false;
	private Vector3 reboundVelocity = Vector3.zero;
	private bool ignoreRebound = false;

	private Bounds bounds
	{
		get
		{
			if(GetComponent<BoxCollider>() != null)
			{
				return GetComponent<BoxCollider>().bounds;
			}
			else if(renderer != null)
			{
				return renderer.bounds;
			}
			else
			{
				throw new MissingComponentException("ConstraintBox - No bounds, please provide one.");
			}
		}
	}

	private MotionManager motionManager
	{
		get
		{
			if(_motionManager == null)
			{
				_motionManager = gameObject.GetComponent<MotionManager>();
				if(_motionManager == null)
				{
					_motionManager = gameObject.AddComponent<MotionManager>();
				}
			}
			return _motionManager;
		}
	}

	private Bounds intersection
	{
		get
		{
			return BoundsExt.Intersection(constraintBounds, bounds);
		}
	}
	
	private Bounds maxIntersection
	{
		get
		{
			return BoundsExt.Intersection(
				BoundsExt.Centered(constraintBounds), BoundsExt.Centered(bounds));
		}
	}

	public Vector3 excess { get; private set; }

	private Vector3 velocity
	{
		get
		{
			return motionManager.velocity;
		}
		set
		{
			// shouldListen is cleared around the write so that OnVelocityChanged ignores notices
			// raised by this component's own velocity change.
			shouldListen = false;
			motionManager.velocity = value;
			shouldListen = true;
		}
	}

	/// <summary>
	/// Per-axis spring stiffness (maxSpeed / margin)^2; for example, maxSpeed 10 and margin.x 2
	/// give 25.
	/// </summary>
	public Vector3 sqrPulsation
	{
		get
		{
			Vector3 result = Vector3.zero;
			for(int i = 0; i < 3; i++)
			{
				result[i] = Mathf.Pow(motionManager.maxSpeed / margin[i], 2f);
			}
			return result;
		}
	}

	void OnEnable()
	{
		shouldListen = true;
		NotificationCenter.instance.addListener(gameObject.name + MotionManager.messageVelocityChangedExternally, OnVelocityChanged);
		NotificationCenter.instance.addListener(gameObject.name + MotionManager.messageUpdateCompleted, OnPositionChanged);
	}

	void OnDisable()
	{
		NotificationCenter.instance.removeListener(gameObject.name + MotionManager.messageVelocityChangedExternally, OnVelocityChanged);
		NotificationCenter.instance.removeListener(gameObject.name + MotionManager.messageUpdateCompleted, OnPositionChanged);
	}

	private void OnPositionChanged(Hashtable eventArgs)
	{
		ComputeConstraint();

		if(exceeded)
		{
			if(transition)
			{
				reboundVelocity = -velocity;
                ignoreRebound = false;
			}

			// Limits each axis to margin and moves the object back by the amount cut, so excess.x
			// 3 with margin.x 2 gives clampedExcess.x 2 and a -1 step in position.
			Vector3 clampedExcess = excess;
			for(int i = 0; i < 3; i++)
			{
				if(Mathf.Abs(clampedExcess[i]) > margin[i])
				{
					clampedExcess[i] = Mathf.Sign(clampedExcess[i]) * margin[i];
				}
			}

			transform.position += clampedExcess - excess;
			excess = clampedExcess;

			velocity -= VectorExt.Mul(excess, sqrPulsation) * Time.deltaTime;

			// When moving back inward without rebound, brakes by v*|v|/(2*|excess|) so the object
			// stops within the excess. If one frame would cover more than that distance, it lands
			// exactly on the border.
			if(!borderRebound && Vector3.Dot(excess, velocity) < 0)
			{
				velocity -= velocity * velocity.magnitude / (2 * excess.magnitude) * Time.deltaTime;
				if(velocity.magnitude * Time.deltaTime > excess.magnitude)
				{
					velocity = -excess / Time.deltaTime;
				}
			}
		}
		else
		{
			// On the update where the box is fully back inside, this stops it or, with
			// borderRebound, replays the velocity that was negated on entry, unless an outside
			// change set ignoreRebound.
			if(transition)
			{
				if(!borderRebound)
				{
					velocity = Vector3.zero;
				}
				else if (!ignoreRebound)
				{
					velocity = reboundVelocity;
				}
			}
		}
	}

	private void OnVelocityChanged(Hashtable eventArgs)
	{
		if(shouldListen && exceeded)
		{
			ignoreRebound = true;
			Vector3 factor = VectorExt.ForEach(excess, margin, delegate(float e, float m)
			{
				// cos(asin(|e|/m)) equals sqrt(1-(|e|/m)^2), which is 1 at the border and near 0
				// at full margin; for example, |e|=1 and m=2 give about 0.87.
				return Mathf.Cos(Mathf.Asin(Mathf.Min(Mathf.Abs(e), m + float.Epsilon) / (m + float.Epsilon)));
			});
			
			velocity = VectorExt.Mul(velocity, factor);
		}
	}

	private void ComputeConstraint()
	{
		// Per axis, overlap is how far the real intersection falls short of the centered one, and
		// Mathf.Sign (1 for zero) points it from the constraint center toward the box.
		Vector3 overlap = maxIntersection.size - intersection.size;
		Vector3 orientation = bounds.center - constraintBounds.center;
		excess = VectorExt.Mul(overlap, new Vector3(
			Mathf.Sign(orientation.x), Mathf.Sign(orientation.y), Mathf.Sign(orientation.z)));

		bool wasExceeded = exceeded;
		exceeded = excess != Vector3.zero;
		// transition is true only on the update where exceeded changes.
		transition = !(wasExceeded == exceeded);
	}
}
