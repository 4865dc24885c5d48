/*
 * Adds nothing to Evolvable; the headhunter upgrade assets derive from it.
 */
using UnityEngine;

public class SimpleEvolvable : Evolvable
{
    
}
