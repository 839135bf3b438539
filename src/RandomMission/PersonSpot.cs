/*
 * Spawn spots that place one randomly chosen prefab from GameObjectList. PersonSpot accepts
 * placement only when the player's camera movement passes VerifyView for the direction to the
 * spot, spawns at the spot's own pose and then switches the spot off. PersonVolumeSpot always
 * accepts and spawns at a random point inside its Volume, keeping the spot's rotation and leaving
 * the spot active.
 */
using UnityEngine;

namespace RandomMission
{
    public class PersonSpot : Spot
    {
        private bool _inPlayerSight;

        protected GameObject[] _gameobjectList;

        public bool InPlayerSight
        {
            get { return _inPlayerSight; }
            set { _inPlayerSight = value; }
        }

        public GameObject[] GameObjectList
        {
            get { return _gameobjectList; }
            set { _gameobjectList = value; }
        }

        public override bool IsPlaceable()
        {
            // The vector runs from the player to this spot; the result is also stored in
            // InPlayerSight.
            InPlayerSight =
                LevelController.Instance.Player.CameraMovement.VerifyView(transform.position -
                                                                          LevelController.Instance.Player.transform
                                                                              .position);
            return InPlayerSight;
        }

        public override GameObject Place()
        {
            // The list must be non-empty; the index comes from the level's shared random source.
            var objectToSpawn = _gameobjectList[RandomLevelController.Random.Range(0, _gameobjectList.Length)];
            var spawned = Instantiate(objectToSpawn, transform.position, transform.rotation);
            // The spawned object is not parented to this spot, so deactivating the spot afterwards
            // leaves it active.
            _inPlayerSight = false;
            gameObject.SetActive(false);
            return spawned;
        }
    }

    public class PersonVolumeSpot : PersonSpot
    {
        [SerializeField] private Volume _volume;

        public override GameObject Place()
        {
            var objectToSpawn = _gameobjectList[RandomLevelController.Random.Range(0, _gameobjectList.Length)];
            return Instantiate(objectToSpawn, _volume.RandomPoint, transform.rotation);
        }


        public override bool IsPlaceable()
        {
            return true;
        }
    }
}
