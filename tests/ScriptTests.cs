/*
 * Drives the Explosion and Crouch scripts through the stub engine and checks the damage, push,
 * lifetime, camera, collider and speed they produce. The constructor first wipes the static scene,
 * clock and held keys, which all tests share. Explode runs an explosion's coroutine to its end,
 * and Frame plays one Update with an optional Crouch press.
 */
using UnityEngine;
using Xunit;

public class ScriptTests
{
    public ScriptTests()
    {
        // Objects left over from an earlier test would otherwise still turn up in overlap and tag
        // searches.
        GameObject.scene.Clear();
        Time.time = 0;
        Time.deltaTime = 0.05f;
        Input.held.Clear();
    }

    private static Explosion Explode(bool particles)
    {
        GameObject blast = new GameObject();
        if (particles)
        {
            blast.AddComponent<ParticleEmitter>();
        }
        Explosion explosion = blast.AddComponent<Explosion>();
        // With no emitter, particleEmitter is null, so this step can run only if the coroutine
        // yields nothing in that case.
        Program.Run(explosion.Start(), () => Assert.True(explosion.particleEmitter.emit));
        return explosion;
    }

    [Fact]
    public void DamageFallsOffToTheNearestFace()
    {
        Program.Box(1);
        Target centre = Program.Box(0).AddComponent<Target>();
        Target near = Program.Box(3).AddComponent<Target>();
        Target far = Program.Box(6).AddComponent<Target>();
        Explode(false);
        // The box at 3 has its nearest face at 2.5 and is expected to take half of what the centre
        // box takes; the box at 6 is nearest at 5.5 and takes nothing.
        Assert.Equal(100, centre.taken, 3);
        Assert.Equal(50, near.taken, 3);
        Assert.Equal(0, far.taken);
    }

    [Fact]
    public void RigidbodiesInRangeArePushedAway()
    {
        Program.Box(-1);
        Rigidbody near = Program.Box(-3).AddComponent<Rigidbody>();
        Rigidbody far = Program.Box(6).AddComponent<Rigidbody>();
        Explode(false);
        Assert.True(near.velocity.x < 0);
        Assert.Equal(0, far.velocity.x);
    }

    [Fact]
    public void ExplosionLastsItsTimeoutAfterTheParticles()
    {
        Explosion withParticles = Explode(true);
        Assert.False(withParticles.particleEmitter.emit);
        Assert.Equal(0.5f, Time.time);
        // The first explosion ended its waits at 0.5 and is expected gone at 2.5; the second
        // starts at 0 with no waits and is expected gone at 2, the same 2 seconds after each.
        Time.time = 0;
        Explosion without = Explode(false);
        Time.time = 1.99f;
        Assert.True(without.gameObject);
        Time.time = 2;
        Assert.False(without.gameObject);
        Assert.True(withParticles.gameObject);
        Time.time = 2.5f;
        Assert.False(withParticles.gameObject);
    }

    private static void Frame(Crouch crouch, bool press = false)
    {
        // A press lasts a single frame; held keys are left to the caller.
        Input.pressed.Clear();
        if (press)
        {
            Input.pressed.Add("Crouch");
        }
        crouch.Update();
    }

    [Fact]
    public void CrouchTogglesColliderAndCamera()
    {
        Crouch crouch = Program.Player();
        Transform camera = GameObject.FindWithTag("MainCamera").transform;
        CharacterController controller = (CharacterController)crouch.GetComponent(typeof(CharacterController));
        Frame(crouch, true);
        Assert.Equal(1.2f, controller.height, 4);
        Assert.Equal(-0.4f, controller.center.y, 4);
        // Each height is checked before the next frame: after the press frame the camera is at
        // 1.28, then drops 0.32 a frame at 0.05 s per frame until it rests at 0.8.
        foreach (float height in new float[] { 1.28f, 0.96f, 0.8f, 0.8f })
        {
            Assert.Equal(height, camera.localPosition.y, 4);
            Frame(crouch);
        }
        Frame(crouch, true);
        Assert.Equal(2, controller.height, 4);
        Assert.Equal(0, controller.center.y, 4);
        foreach (float height in new float[] { 0.8f, 1.12f, 1.44f, 1.6f, 1.6f })
        {
            Assert.Equal(height, camera.localPosition.y, 4);
            Frame(crouch);
        }
    }

    [Fact]
    public void SpeedFollowsShiftAndCrouch()
    {
        Crouch crouch = Program.Player();
        CharacterMotor motor = (CharacterMotor)crouch.GetComponent(typeof(CharacterMotor));
        Frame(crouch);
        Assert.Equal(8, motor.movement.maxForwardSpeed);
        Input.held.Add("left shift");
        Frame(crouch);
        Assert.Equal(8, motor.movement.maxForwardSpeed);
        // A second frame is needed because the asserted speed follows a change of held keys one
        // frame late.
        Frame(crouch);
        Assert.Equal(5, motor.movement.maxForwardSpeed);
        Input.held.Clear();
        Frame(crouch, true);
        Frame(crouch);
        Assert.Equal(3, motor.movement.maxForwardSpeed);
        // While crouched, holding right shift leaves the crouch speed unchanged.
        Input.held.Add("right shift");
        Frame(crouch);
        Frame(crouch);
        Assert.Equal(3, motor.movement.maxForwardSpeed);
    }
}
