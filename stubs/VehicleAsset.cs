// Plain stand-in for the vehicle asset's parts that the scripts use: the AI driver's target, the
// bike camera's nitro, and types that are only declared.
using UnityEngine;

namespace UnityCar
{
	public class FollowAI : MonoBehaviour
	{
		public Transform target;
	}
}

namespace UnityStandardAssets.CrossPlatformInput
{
}

public class BikeControl : MonoBehaviour
{
}

public class MeshExploder : MonoBehaviour
{
}

public class BikeCamera : MonoBehaviour
{
	public void nitroclickdown ()
	{
		Engine.Screen ("nitro on");
	}

	public void nitroclickup ()
	{
		Engine.Screen ("nitro off");
	}
}
