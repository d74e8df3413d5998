/*
 * Holds a checkerboard location on a piece's game object.
 */
using UnityEngine;

namespace WelviDor.Object
{
    public class Checkerpiece : MonoBehaviour
    {
        public Checkerboard.Location location;
    }
}
