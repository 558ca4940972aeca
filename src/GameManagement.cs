/*
 * Declares an empty Photon behaviour component with no members of its own.
 */
using UnityEngine;

public class GameManagement : Photon.MonoBehaviour
{

}
