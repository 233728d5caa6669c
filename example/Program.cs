// The example: plays the Unity engine's part for the scripts in src/, with the stand-in in stubs/.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// Stands for the game's own damage receiver.
public class Target : MonoBehaviour
{
    /// <summary>
    /// Running total of every amount passed to ApplyDamage; the tests compare it against the damage
    /// they expect.
    /// </summary>
    public float taken;

    public void ApplyDamage(float damage)
    {
        taken += damage;
        Console.WriteLine($"box at x={transform.position.x} took {damage}");
    }
}

public static class Program
{
    /// <summary>
    /// Builds a scene object with a default 1-unit cube collider centred on (x, 0, 0), so its faces
    /// lie at x - 0.5 and x + 0.5; callers add Target or Rigidbody to choose how it reacts.
    /// </summary>
    public static GameObject Box(float x)
    {
        GameObject box = new GameObject();
        box.transform.position = new Vector3(x, 0, 0);
        box.AddComponent<Collider>();
        return box;
    }

    public static Crouch Player()
    {
        // The tagged camera is made first and set 1.6 above the player next to a controller 2
        // high, the standing values the crouch checks start from.
        new GameObject { tag = "MainCamera" }.transform.localPosition = new Vector3(0, 1.6f, 0);
        GameObject player = new GameObject();
        player.AddComponent<CharacterController>().height = 2;
        player.AddComponent<CharacterMotor>();
        Crouch crouch = player.AddComponent<Crouch>();
        // Start is called by hand, before any Update, because this host has no engine loop to call
        // it.
        crouch.Start();
        return crouch;
    }

    // Steps a coroutine as Unity does, waiting out each WaitForSeconds; step runs at each wait.
    public static void Run(IEnumerator routine, Action step)
    {
        // The step runs once per yield, before the clock moves on; every yielded value must be a
        // WaitForSeconds or the cast fails.
        while (routine.MoveNext())
        {
            step();
            Time.time += ((WaitForSeconds)routine.Current).seconds;
        }
    }

    public static void Main()
    {
        GameObject blast = new GameObject();
        ParticleEmitter emitter = blast.AddComponent<ParticleEmitter>();
        Explosion explosion = blast.AddComponent<Explosion>();
        Box(0).AddComponent<Target>();
        Rigidbody pushed = Box(3).AddComponent<Rigidbody>();
        Box(8).AddComponent<Target>();
        Run(explosion.Start(), () => Console.WriteLine($"t={Time.time} emitting {emitter.emit}"));
        Console.WriteLine($"t={Time.time} emitting {emitter.emit}, pushed box velocity x={pushed.velocity.x}");
        // Moving the clock on by the timeout reaches the time the explosion was set to go, and the
        // stub's bool conversion is false once Time.time is no longer below it.
        Time.time += explosion.explosionTimeout;
        Console.WriteLine($"t={Time.time} explosion there: {(bool)blast}");

        Crouch crouch = Player();
        Transform camera = GameObject.FindWithTag("MainCamera").transform;
        CharacterController controller = (CharacterController)crouch.GetComponent(typeof(CharacterController));
        CharacterMotor motor = (CharacterMotor)crouch.GetComponent(typeof(CharacterMotor));
        Time.deltaTime = 0.05f;
        // One frame per entry, with empty entries pressing nothing so the camera can keep moving;
        // left shift is given twice because the speed follows it a frame late.
        foreach (string input in "Crouch,,,,Crouch,,,,left shift,left shift".Split(','))
        {
            // What is pressed this frame is held too.
            Input.held = Input.pressed = new HashSet<string> { input };
            crouch.Update();
            Console.WriteLine($"{input,-10} camera {camera.localPosition.y:0.00} height {controller.height:0.0} speed {motor.movement.maxForwardSpeed}");
        }
    }
}
