// Stand-in for the weapon system package that the game names: a weapon controller that launches
// one projectile prefab per weapon, and the system's pool that spawns copies for a lifetime.
using UnityEngine;

namespace HWRWeaponSystem
{
    public class WeaponSystem : MonoBehaviour
    {
        // Set while a WeaponSystem is in the scene, null without one.
        public static ObjectPool Pool;

        void Awake()
        {
            Pool = new ObjectPool();
        }

        void OnDestroy()
        {
            Pool = null;
        }
    }

    public class ObjectPool
    {
        public GameObject Instantiate(GameObject prefab, Vector3 position, Quaternion rotation, float lifeTime)
        {
            GameObject spawned = Object.Instantiate(prefab, position, rotation);
            Object.Destroy(spawned, lifeTime);
            return spawned;
        }
    }

    public class WeaponController : MonoBehaviour
    {
        public GameObject[] projectiles;
        public float lifeTime = 2;

        public void LaunchWeapon(int index)
        {
            WeaponSystem.Pool.Instantiate(projectiles[index], transform.position, transform.rotation, lifeTime);
        }
    }
}
