/*
 * Spawns one boss when the scene starts, picking the Wizard or Golem prefab with equal odds and
 * placing it at SpawnPoint's position without rotation.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


namespace Equipment.Enemies
{
    public class BossGeneration : MonoBehaviour
    {
        public Transform SpawnPoint;
        public GameObject Golem, Wizard;

        private EnemyStatistics healthboss;


        // Start is called before the first frame update
        void Start()
        {
            System.Random rnd = new System.Random();
            // Next(2) returns 0 or 1; 1 selects the Wizard.
            int nb = rnd.Next(2);

            if (nb == 1)
            {
                Instantiate(Wizard, SpawnPoint.position, Quaternion.identity);
            }

            else
            {
                Instantiate(Golem, SpawnPoint.position, Quaternion.identity);
            }
        }
    }
}
