/*
 * Links Vuforia tracking to the rocket show. Start registers this handler only when a
 * TrackableBehaviour is on the same object. On a found status, every child renderer and collider,
 * inactive ones included, is enabled and RocketTellanor3D.PLAY is called. On any other status they
 * are disabled and STOP is called.
 */
using UnityEngine;

namespace Vuforia
{
	public class CustomImageTargetHandler : MonoBehaviour, ITrackableEventHandler
	{
		private TrackableBehaviour mTrackableBehaviour;
	
		private void Start()
		{
			mTrackableBehaviour = GetComponent<TrackableBehaviour>();
			if (mTrackableBehaviour)
			{
				mTrackableBehaviour.RegisterTrackableEventHandler(this);
			}
		}

		/// <summary>
		/// Implementation of the ITrackableEventHandler function called when the
		/// tracking state changes.
		/// </summary>
		public void OnTrackableStateChanged(
			TrackableBehaviour.Status previousStatus,
			TrackableBehaviour.Status newStatus)
		{
			// Only these three statuses count as found, and every other value goes to
			// OnTrackingLost.
			if (newStatus == TrackableBehaviour.Status.DETECTED ||
				newStatus == TrackableBehaviour.Status.TRACKED ||
				newStatus == TrackableBehaviour.Status.EXTENDED_TRACKED)
			{
				OnTrackingFound();
			}
			else
			{
				OnTrackingLost();
			}
		}

		private void OnTrackingFound()
		{
			// Passing true also collects components on inactive children, so content hidden
			// through SetActive still gets its renderers and colliders switched.
			Renderer[] rendererComponents = GetComponentsInChildren<Renderer>(true);
			Collider[] colliderComponents = GetComponentsInChildren<Collider>(true);

			// Enable rendering:
			foreach (Renderer component in rendererComponents)
			{
				component.enabled = true;
			}
			
			// Enable colliders:
			foreach (Collider component in colliderComponents)
			{
				component.enabled = true;
			}
			
			Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " found");
			// Needs a RocketTellanor3D on this same object, or this call throws.
			GetComponent<RocketTellanor3D>().PLAY();
		}

		private void OnTrackingLost()
		{
			Renderer[] rendererComponents = GetComponentsInChildren<Renderer>(true);
			Collider[] colliderComponents = GetComponentsInChildren<Collider>(true);

			// Disable rendering:
			foreach (Renderer component in rendererComponents)
			{
				component.enabled = false;
			}

			// Disable colliders:
			foreach (Collider component in colliderComponents)
			{
				component.enabled = false;
			}
			
			Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " lost");
			// STOP also deactivates the rocket objects, on top of the renderers and colliders
			// disabled above.
			GetComponent<RocketTellanor3D>().STOP();
		}
		
	}
}
