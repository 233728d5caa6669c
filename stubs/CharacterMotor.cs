// Stand-in for Unity's CharacterMotor script: only the speed that Crouch writes.
using UnityEngine;

public class CharacterMotor : MonoBehaviour
{
    public CharacterMotorMovement movement = new CharacterMotorMovement();
}

public class CharacterMotorMovement
{
    public float maxForwardSpeed;
}
