/*
 * Picks a random person from the parent TargetSpotManager and spawns a copy at this spot, snapped
 * to the ground below. IsPlaceable must run first: it checks whether the spot is in the player's
 * camera view and hides the spot's own GameObject when it is not.
 */
namespace RandomMission
{
	using UnityEngine;

	public class TargetSpot : Spot
	{
		private bool _inPlayerSight;

		public bool InPlayerSight
		{
			get { return _inPlayerSight; }
			set
			{
				_inPlayerSight = value;
				gameObject.SetActive( _inPlayerSight );
			}
		}

		/// <summary>
		/// The view check is given the offset from the player to this spot. Storing the result
		/// through InPlayerSight also activates or deactivates this GameObject, so the check has
		/// that side effect.
		/// </summary>
		public override bool IsPlaceable()
		{
			InPlayerSight = LevelController.Instance.Player.CameraMovement.VerifyView( (transform.position - LevelController.Instance.Player.transform.position) );

			return InPlayerSight;
		}

		public override GameObject Place()
		{
			Person.Person[] people = transform.parent.GetComponent<TargetSpotManager>().PersonList;
			GameObject gameObjectToPlace = null;

			// If the manager's list is null or empty, nothing is spawned and null is returned.
			if ( people != null && people.Length > 0 )
			{
				Person.Person person = people[RandomLevelController.Random.Range( 0, people.Length )];
				gameObjectToPlace = Instantiate( person.gameObject, GetSpawnPosition(), transform.rotation );
			}

			return gameObjectToPlace;
		}

		/// <summary>
		/// Casts a ray down up to 50 units against the manager's place mask and copies the hit's
		/// height into the spot position. Without a hit, the spot's own position is used unchanged.
		/// </summary>
		private Vector3 GetSpawnPosition()
		{
			RaycastHit hit;

			Vector3 position = transform.position;

			if ( Physics.Raycast( transform.position, Vector3.down, out hit, 50, transform.parent.GetComponent<TargetSpotManager>().PlaceLayerMask ) )
			{
				position.y = hit.point.y;
			}

			return position;
		}
	}
}
