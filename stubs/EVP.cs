// Stand-in for EVP, a vehicle-physics asset: not the asset. Each fixed step the drive force
// (throttle * maxDriveForce), less the brake force against the motion, changes the speed along the
// car's forward; the steered wheels turn the car, the rigidbody carries it, and the wheels turn at
// speed / radius.
using System;
using UnityEngine;

namespace EVP
{
	[Serializable]
	public class Wheel
	{
		public WheelCollider wheelCollider;
		public Transform wheelTransform;
		public Transform caliperTransform;
		public bool steer;
		public bool drive;
		public bool brake;
		public bool handbrake;
	}

	public class GroundMaterial
	{
		public int surfaceType;
	}

	public class WheelData
	{
		public bool grounded;
		public float angularVelocity;
		public Vector2 tireSlip;
		public float combinedTireSlip;
		public Vector3 velocity;
		public GroundMaterial groundMaterial;
	}

	public class VehicleController : MonoBehaviour
	{
		public const float WToRpm = 60f / (2f * Mathf.PI);

		public Wheel[] wheels = new Wheel[0];
		public float maxSteerAngle;
		public float tireFriction;
		public float tireFrictionBalance;
		public float maxDriveForce;
		public float maxBrakeForce;
		public float driveBalance = 0.5f;
		public bool disallowRuntimeChanges;

		public float steerInput;
		public float throttleInput;
		public float brakeInput;

		[NonSerialized] public float speed;
		[NonSerialized] WheelData[] data = new WheelData[0];

		/// <summary>One entry per wheel.</summary>
		public WheelData[] wheelData
		{
			get
			{
				if (data.Length != wheels.Length)
				{
					data = new WheelData[wheels.Length];
					for (int i = 0; i < data.Length; i++)
						data[i] = new WheelData();
				}
				return data;
			}
		}

		void FixedUpdate()
		{
			Rigidbody body = GetComponent<Rigidbody>();
			speed = Vector3.Dot(body.velocity, transform.forward);
			speed += throttleInput * maxDriveForce / body.mass * Time.deltaTime;
			float braking = brakeInput * maxBrakeForce / body.mass * Time.deltaTime;
			speed = speed > 0 ? Mathf.Max(0, speed - braking) : Mathf.Min(0, speed + braking);
			// Turns about the up axis at speed * tan(steer angle) / wheelbase, unless the rigidbody's
			// rotation about it is frozen.
			Wheel steered = Array.Find(wheels, w => w.steer && w.wheelCollider != null);
			Wheel other = Array.Find(wheels, w => !w.steer && w.wheelCollider != null);
			if (steered != null && other != null && (body.constraints & RigidbodyConstraints.FreezeRotationY) == 0)
			{
				float wheelbase = Mathf.Abs(Vector3.Dot(steered.wheelCollider.transform.position - other.wheelCollider.transform.position, transform.forward));
				transform.Rotate(new Vector3(0, speed * Mathf.Tan(steerInput * maxSteerAngle * Mathf.Deg2Rad) / wheelbase * Mathf.Rad2Deg * Time.deltaTime, 0));
			}
			body.velocity = transform.forward * speed;
			for (int i = 0; i < wheels.Length; i++)
			{
				wheelData[i].angularVelocity = wheels[i].wheelCollider == null ? 0 : speed / wheels[i].wheelCollider.radius;
			}
		}
	}

	/// <summary>Follows the target from behind and above.</summary>
	public class VehicleCameraController : MonoBehaviour
	{
		public Transform target;
		public float distance = 6;
		public float height = 2;

		void Update()
		{
			if (target == null)
				return;
			transform.position = target.position - target.forward * distance + Vector3.up * height;
			transform.LookAt(target);
		}
	}
}
