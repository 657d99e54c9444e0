/*
 * MonoBehaviour holding one inspector-set Texture2D array, gearType.
 */
using UnityEngine;

public class IRDSCarSetup : MonoBehaviour
{

    public Texture2D[] gearType;
       
}
