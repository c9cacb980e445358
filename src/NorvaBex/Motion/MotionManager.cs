/*
 * Moves its GameObject each frame using a velocity built up from a constant acceleration and
 * optionally damped by friction. The speed is clamped between minSpeed and maxSpeed. Every
 * velocity change and every position change is broadcast through NotificationCenter under the
 * GameObject's name plus a fixed suffix, and an update-completed message follows each active
 * frame. Setting velocity from outside sends both the internal and the external velocity messages.
 */
using UnityEngine;
using System.Collections;
using NorvaBex.Utils;

namespace NorvaBex.Motion {
	class MotionManager : MonoBehaviour {
		private Vector3 _velocity;

		public float minSpeed, maxSpeed;

		static public string messagePositionChanged = "PositionChanged";
		static public string messageVelocityChanged = "VelocityChanged";
		static public string messageVelocityChangedExternally = "VelocityChangedExternally";
		static public string messageUpdateCompleted = "UpdateCompleted";

		public float friction;

		public bool frictionEnabled;

		public Vector3 acceleration = Vector3.zero;

		private Vector3 internalVelocity {
			get {
				return _velocity;
			}
			set {
				Hashtable notificationDictionary = new Hashtable();
				notificationDictionary.Add("oldVelocity", _velocity);

				// Below minSpeed the velocity snaps to zero, e.g. friction taking 0.12 down to
				// 0.09 with minSpeed 0.1 stops the object; above maxSpeed it keeps its direction
				// at maxSpeed.
				if (value.magnitude < minSpeed) {
					_velocity = Vector3.zero;
				} else if (value.magnitude > maxSpeed) {
					Vector3 inf = value.NormalizeToInfinity();
					// Falls back to the plain normalized direction when NormalizeToInfinity yields
					// zero.
					if (inf == Vector3.zero)
                        inf = value.normalized;
					_velocity = inf * maxSpeed;
				} else {
					_velocity = value;
				}
				notificationDictionary.Add("newVelocity", _velocity);
				NotificationCenter.instance.sendNotify(gameObject.name + messageVelocityChanged, notificationDictionary);
			}
		}

		public Vector3 velocity {
			get {
				return _velocity;
			}
			set {
				Hashtable notificationDictionary = new Hashtable();
				notificationDictionary.Add("oldVelocity", _velocity);
				internalVelocity = value;
				notificationDictionary.Add("newVelocity", _velocity);
				NotificationCenter.instance.sendNotify(gameObject.name + messageVelocityChangedExternally, notificationDictionary);
			}
		}

		static public float defaultFriction = 3.0f;

		static public float defaultMinSpeed = 0.1f;

		static public float defaultMaxSpeed = 3000.0f;

		void Awake () {
			velocity = Vector3.zero;
			// Awake overwrites any inspector values of friction, minSpeed and maxSpeed with the
			// static defaults.
			friction = defaultFriction;
			minSpeed = defaultMinSpeed;
			maxSpeed = defaultMaxSpeed;
			lastPosition = transform.position;
		}

		private Vector3 lastPosition;

		public bool isActive = true;

		void Update () {
			if (!isActive) return;

			internalVelocity += acceleration * Time.deltaTime;

			transform.position += internalVelocity * Time.deltaTime;

			if (frictionEnabled) {
				// Each frame scales velocity by 1 minus friction times deltaTime, e.g. friction 3
				// at 0.02 s keeps 94%; each assignment here also sends a velocity notification.
				internalVelocity -= internalVelocity * friction * Time.deltaTime;
			}

			if (transform.position != lastPosition) {
				Hashtable notificationDictionary = new Hashtable();
				notificationDictionary.Add("oldPosition", lastPosition);
				notificationDictionary.Add("newPosition", transform.position);
				notificationDictionary.Add("offset", transform.position - lastPosition);
				NotificationCenter.instance.sendNotify(gameObject.name + messagePositionChanged, notificationDictionary);
				lastPosition = transform.position;
			}
			NotificationCenter.instance.sendNotify(gameObject.name + messageUpdateCompleted, null);
		}
		
	}

}
