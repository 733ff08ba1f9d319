/*
 * A Platform subclass that adds one private float, set to 10.
 */
using UnityEngine;

public class Alan : Platform
{
    float alanFloat = 10;
}
