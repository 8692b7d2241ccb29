/*
 * Declares FireController, a class with no members.
 */
using UnityEngine;

public class FireController
{
}
