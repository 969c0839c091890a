/*
 * An empty behaviour; the tests check only its enabled flag.
 */
using UnityEngine;

public class motion : MonoBehaviour
{
}
