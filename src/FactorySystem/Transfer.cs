/*
 * A MonoBehaviour with empty Start and Update methods.
 */
using UnityEngine;

namespace EvlaLio.FactorySystem
{
    public class Transfer : MonoBehaviour
    {
        void Start()
        {

        }

        void Update()
        {

        }
    }
}
