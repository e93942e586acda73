// Stand-in for the Cardboard VR SDK's head tracking (class Cardboard, Cardboard.SDK, HeadPose). There is no device
// here: the head stays at rest, so its pose is the identity.
using UnityEngine;

public class Cardboard {
	static Cardboard sdk;

	/// The SDK instance (one, created on first use).
	public static Cardboard SDK {
		get {
			if (sdk == null) sdk = new Cardboard();
			return sdk;
		}
	}

	/// The head's pose: at rest.
	public Pose3D HeadPose { get; private set; }

	public Cardboard() { HeadPose = new Pose3D(); }

	/// Reads the device sensors: with no device the pose stays at rest.
	public void UpdateState() { }

	/// The pose (position and orientation) of the head.
	public class Pose3D {
		public Vector3 Position { get; protected set; }
		public Quaternion Orientation { get; protected set; }

		public Pose3D() {
			Position = Vector3.zero;
			Orientation = Quaternion.identity;
		}
	}
}
