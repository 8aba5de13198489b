/*
 * Runs a 2D platformer player on a CharacterController each frame: it reads input, smooths
 * horizontal speed, applies gravity and jumping, then moves the controller and carries the player
 * along on moving platforms. Update calls UpdateSmoothedMovementDirection, ApplyGravity and
 * ApplyJumping in that order before Move. During Move, OnControllerColliderHit sets activePlatform
 * and slideX, which the rest of Update and the next frame consume. The movement and jump objects
 * hold the shared state. The spawn, hit and unspawn coroutines take away control, blink the sprite
 * and then report to the central controller.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

[Serializable]
[RequireComponent(typeof(CharacterController))]
[AddComponentMenu("2D Platformer/Langman Controller")]
public class PlangmanController : MonoBehaviour
{
    public bool canControl = true;
    public AudioClipWithRandomPitch spawnSound;
    public AudioClipWithRandomPitch stepSound;
    public Transform spawnPoint;
    public CentralController cc;
    /// <summary>
    /// Set once, the first time the player holds Slow while moving, so that the instructions are
    /// refreshed a single time.
    /// </summary>
    [System.NonSerialized]
    public bool hasCrept = false;
    public bool hasJetpack = false;
    public bool hasJuliet = false;
    public bool hasHoverboard = false;
    public float jetpackAcceleration = 25f;
    public GameObject jetpackExhaust;
    /// <summary>
    /// Taken from jetpackExhaust in Awake. ApplyGravity switches its emission off every frame and
    /// back on only while the jetpack is thrusting.
    /// </summary>
    ParticleEmitter jetpackEmitter;
    /// <summary>
    /// Set by TryToPushBody when a jumping player strikes a body from below. While it is true,
    /// Update skips averaging the jetpack's vertical speed with the measured velocity. Only
    /// TryToPushBody clears it.
    /// </summary>
    bool pushedUpward = false;
    PlangmanAnimator plangmanAnimator;
    public LangmanControllerMovement movement;
    public LangmanControllerJumping jump;
    public float pushPower = 0.35f;
    private Transform trans;
    private CharacterController controller;
    /// <summary>
    /// The transform of the rigidbody the player landed on during the last Move. It is cleared
    /// before each Move and set again by OnControllerColliderHit.
    /// </summary>
    private Transform activePlatform;
    /// <summary>
    /// The player's position in the platform's local space. Next frame, TransformPoint of this
    /// gives where the platform has carried that spot.
    /// </summary>
    private Vector3 activeLocalPlatformPoint;
    private Vector3 activeGlobalPlatformPoint;
    private Transform sprite;
    /// <summary>
    /// Time of the last bomb action, used to allow at most one every 0.25 seconds.
    /// </summary>
    private float lastBombTime = 0;
    /// <summary>
    /// True only for the frame in which Jump is pressed or held. It is cleared at the end of Update
    /// and read by ApplyGravity and the landing check.
    /// </summary>
    public bool jumpButton;

    public virtual void Awake()
    {
        trans = transform;
        // The starting facing direction is the transform's forward axis in world space.
        movement.direction = trans.TransformDirection(Vector3.forward);
        controller = (CharacterController)GetComponent(typeof(CharacterController));
        // The child named Sprite drives the animator and is hidden and shown for blinking.
        sprite = trans.Find("Sprite");
        plangmanAnimator = new(sprite);
        jetpackEmitter = jetpackExhaust.particleEmitter;
    }

    public virtual void MoveTo(Vector3 pos)
    {
        // Zeroing the speeds and clearing the platform keeps the next Update from adding leftover
        // momentum or a platform displacement measured at the old position.
        movement.verticalSpeed = 0;
        movement.speed = 0;
        movement.hangTime = 0;
        activePlatform = null;
        trans.position = pos;
    }

    public virtual IEnumerator Spawn(bool doTeleportAnimation)
    {
        MoveTo(spawnPoint.position);
        
        // On the last level only the x component is forced to 1, so the player faces right.
        if (cc.IsLastLevel())
            movement.direction.x = 1f;
        
        GameObject spriteObj = sprite.gameObject;
        // Starting hidden, the sprite is toggled seven times 0.07 s apart after a one-second
        // pause. An odd count ends on visible (false to true seven times), about 1.49 s in all.
        if (doTeleportAnimation)
        {
            canControl = false;
            var newActive = false;
            spriteObj.active = newActive;
            
            yield return new WaitForSeconds(1);
            spawnSound.Play(audio);
            var delay = 0.07f;
            for (var i = 0; i < 7; i++)
            {
                newActive = !newActive;
                spriteObj.active = newActive;
                yield return new WaitForSeconds(delay);
            }
        }
        else
            spriteObj.active = true;

        jetpackExhaust.active = true;
        
        // The central controller is notified before control is restored.
        cc.OnPlayerSpawn();
        canControl = true;
    }

    public virtual IEnumerator OnHitEnemy()
    {
        var delay = 0.07f;
        canControl = false;
        spawnSound.Play(audio);
        // Toggles from the current state. With seven toggles, a visible sprite ends hidden, and
        // canControl is left false here.
        for (int i = 0; i < 7; i++)
        {
            sprite.gameObject.active = !sprite.gameObject.active;
            yield return new WaitForSeconds(delay);
        }
        yield return new WaitForSeconds(0.25f);
        cc.OnPlayerHitEnemyComplete();
    }

    public virtual IEnumerator OnHitMinZoom()
    {
        var delay = 0.07f;
        canControl = false;
        spawnSound.Play(audio);
        // Same blink-and-wait pattern as OnHitEnemy, ending with the min-zoom callback instead.
        for (int i = 0; i < 7; i++)
        {
            sprite.gameObject.active = !sprite.gameObject.active;
            yield return new WaitForSeconds(delay);
        }
        yield return new WaitForSeconds(0.25f);
        cc.OnPlayerHitMinZoomComplete();
    }

    public virtual IEnumerator Unspawn(bool playSound)
    {
        var delay = 0.07f;
        canControl = false;
        yield return new WaitForSeconds(1);
        if (playSound)
            spawnSound.Play(audio);
        // Eleven toggles, again an odd count, so the sprite ends in the opposite state to where it
        // started.
        for (var i = 0; i < 11; i++)
        {
            sprite.gameObject.active = !sprite.gameObject.active;
            yield return new WaitForSeconds(delay);
        }
            
        movement.isMoving = false;
        jump.jumping = false;
        // The completion coroutine is started on cc, so it runs on that component rather than on
        // this one.
        cc.StartCoroutine(cc.OnPlayerUnspawnComplete());
    }

    public virtual void UpdateSmoothedMovementDirection()
    {
        var h = Input.GetAxisRaw("Horizontal");
        // Forcing input to zero when control is off makes the speed lerp down to zero rather than
        // stop at once.
        if (!canControl)
            h = 0;

        // Direction changes only above the 0.1 dead zone, so the player keeps facing the last way
        // it moved.
        movement.isMoving = Mathf.Abs(h) > 0.1f; 
        if (movement.isMoving)
            movement.direction = new(h, 0, 0);

        float lerpFactor = 0;
        var targetSpeed = Mathf.Min(Mathf.Abs(h), 1f);
        var speedMult = 1f;
        
        // Holding Slow halves the target speed. For example, h = 1 with a run speed of 10 targets
        // 5.
        if (Input.GetButton("Slow"))
        {
            speedMult = 0.5f;
            if (!hasCrept
                && h != 0)
            {
                hasCrept = true;
                cc.UpdateInstructions();
            }
        }

        if (controller.isGrounded)
        {
            var smoothing = movement.speedSmoothing;
            if (hasHoverboard) smoothing = movement.hoverboardSpeedSmoothing;
            // Lerp clamps it to 1.
            lerpFactor = smoothing * Time.smoothDeltaTime;
            targetSpeed *= GetRunSpeed() * speedMult;
            movement.hangTime = 0;
        }
        else
        {
            // In the air, jump.speedSmoothing and jump.jumpSpeed replace the ground values, and
            // hang time builds up.
            lerpFactor = jump.speedSmoothing * Time.smoothDeltaTime;
            targetSpeed *= jump.jumpSpeed * speedMult;
            movement.hangTime += Time.smoothDeltaTime;
        }
        movement.speed = Mathf.Lerp(movement.speed, targetSpeed, lerpFactor);
    }

    public virtual bool JustBecameUngrounded()
    {
        // A short grace window after leaving the ground. With lastGroundedTime = 5.0,
        // groundingTimeout = 0.2, time 5.1 and lastTime = 4.0, it returns true, because the player
        // is still inside the window and hasn't jumped since.
        var result = Time.time < jump.lastGroundedTime + jump.groundingTimeout;
        if (result)
            result = jump.lastGroundedTime > jump.lastTime;
        return result;
    }

    public virtual void ApplyJumping()
    {
        // The repeatTime cooldown also skips the lastGroundedTime update below while it is active.
        if (jump.lastTime + jump.repeatTime > Time.time)
            return;

        var grounded = controller.isGrounded;
        if (grounded || JustBecameUngrounded() || hasJetpack)
        {
            if (grounded)
                jump.lastGroundedTime = Time.time;

            // A press within jump.timeout before the jump becomes possible still counts, because
            // Update stores its time in lastButtonTime.
            if (jump.enabled
                && Time.time < jump.lastButtonTime + jump.timeout)
            {
                // With the jetpack, the launch speed adds to the current speed, so repeated jumps
                // stack. Otherwise it replaces the current speed.
                if (hasJetpack)
                    movement.verticalSpeed += CalculateJumpVerticalSpeed(
                        jump.height);
                else
                    movement.verticalSpeed = CalculateJumpVerticalSpeed(
                        jump.height);


                if (activePlatform)
                {
                    var rb = activePlatform.rigidbody;
                    if (rb)
                    {
                        var platformSpeed = rb.velocity.y;
                        // Only a rising platform adds to the jump, at 1.2 times its speed. For
                        // example, a platform rising at 2 adds 2.4.
                        if (platformSpeed > 0)
                        {
                            platformSpeed *= 1.2f;
                            movement.verticalSpeed += platformSpeed;
                        }
                    }
                }
                // DidJump sets lastButtonTime to -10, which uses up the buffered press.
                DidJump();
            }
        }
    }

    public virtual void ApplyGravity()
    {
        if (jump.jumping && !jump.reachedApex && movement.verticalSpeed <= 0)
            jump.reachedApex = true;

        // collisionFlags comes from the previous frame's Move.
        if (!jump.touchedCeiling && IsTouchingCeiling())
            jump.touchedCeiling = true;

        if (!jumpButton)
            jump.buttonReleased = true;

        // Gravity is skipped while the button is held during a jump: always with the jetpack, or
        // else while rising, below lastStartHeight + extraHeight, clear of any ceiling and not
        // released since the jump. Holding the button therefore jumps higher.
        if (jump.jumping && 
            jumpButton &&
            (hasJetpack ||
            (movement.verticalSpeed > 0 &&
            !jump.buttonReleased &&
            trans.position.y < jump.lastStartHeight + jump.extraHeight &&
            !jump.touchedCeiling)))
        {
            // jet!       
        }
        else
        {
            // When grounded, a small downward speed replaces the old value, so the controller
            // stays pressed to the ground and isGrounded holds.
            if (controller.isGrounded)
                movement.verticalSpeed = -movement.gravity * Time.smoothDeltaTime;
            else
                movement.verticalSpeed -= movement.gravity * Time.smoothDeltaTime;
        }

        jetpackEmitter.emit = false;

        if (jump.jumping && jumpButton && hasJetpack) {
            // Thrust is capped at the jump launch speed, so flying never rises faster than a
            // normal jump starts.
            movement.verticalSpeed += jetpackAcceleration * Time.smoothDeltaTime;
            movement.verticalSpeed = Mathf.Min(movement.verticalSpeed, CalculateJumpVerticalSpeed(jump.height));
            jetpackEmitter.emit = true;
        }
        
        // Caps falling at maxFallSpeed.
        movement.verticalSpeed = Mathf.Max(movement.verticalSpeed, -movement.maxFallSpeed);
    }

    public virtual float CalculateJumpVerticalSpeed(float targetJumpHeight)
    {
        // v = sqrt(2gh). For example, h = 2 with g = 20 gives about 8.94. It uses defaultGravity
        // even while the jetpack's gravity is active.
        return Mathf.Sqrt(2 * targetJumpHeight *movement.defaultGravity);
    }

    public virtual void DidJump()
    {
        jump.jumping = true;
        jump.reachedApex = false;
        jump.lastTime = Time.time;
        jump.lastStartHeight = trans.position.y;
        jump.lastButtonTime = -10;
        jump.touchedCeiling = false;
        jump.buttonReleased = false;
    }

    public virtual void Update()
    {
        var tpos = trans.position;
        // Pins the player to the z = 0 plane.
        tpos.z = 0;
        trans.position = tpos;

        // Below the dead zone, cc is notified and no movement runs this frame.
        if (trans.position.y < cc.GetDeadZoneY())
        {
            movement.hangTime = 0;
            cc.OnPlayerFall();
        }
        else
        {
            if (canControl)
            {
                if (Input.GetButtonDown("Jump"))
                {
                    // The press time is stored so that ApplyJumping can honour a press made just
                    // before landing.
                    jump.lastButtonTime = Time.time;
                    jumpButton = true;
                }
                else if (Input.GetButton("Jump"))
                    jumpButton = true;

                if (Input.GetButton("Select"))
                {
                    RaycastHit hit = new();
                    // Looks 0.9 units straight down for a block under the player.
                    Physics.Raycast(trans.position, -Vector3.up, out hit, 0.9f);
                    if (hit.rigidbody)
                        cc.OnPlayerSelectBlock(hit);
                }
                else if (Input.GetButton("Bomb"))
                {
                    if (lastBombTime + 0.25f < Time.time)
                    {
                        lastBombTime = Time.time;
                        RaycastHit hit = new();
                        Physics.Raycast(trans.position, -Vector3.up, out hit, 0.9f);
                        if (hit.rigidbody)
                            cc.OnPlayerDestroyBlock(hit);
                    }
                }
            }
            // Gravity runs before jumping, so a launch speed set this frame reaches Move
            // unreduced.
            UpdateSmoothedMovementDirection();
            ApplyGravity();
            ApplyJumping();
            
            plangmanAnimator.AnimateCharacter(movement.isMoving, controller.isGrounded, jump.jumping, movement.verticalSpeed, hasJetpack, hasJetpack && jump.jumping && jumpButton, hasJuliet, hasHoverboard, cc.IsSecondToLastLevel());
            if (plangmanAnimator.ShouldPlayStepSound())
                stepSound.Play(audio);

            Vector3 platformMotion = Vector3.zero;
            if (activePlatform != null && !jump.jumping)
            {
                var newGlobalPlatformPoint = activePlatform.TransformPoint(activeLocalPlatformPoint);
                Vector3 moveDistance = (newGlobalPlatformPoint - activeGlobalPlatformPoint);
                // Kinematic moving blocks move the transform directly. Other platforms add their
                // displacement to the move so that collisions still apply. Both are skipped while
                // jumping.
                if (activePlatform.tag == cc.movingBlockPrefab.tag
                    && activePlatform.rigidbody.isKinematic)
                    trans.position = trans.position + moveDistance;
                else
                    platformMotion = moveDistance;
            }
            
            // Cleared so that only a platform touched during this Move counts.
            activePlatform = null;
            var lastMoveToPosition = trans.position;
            var currentMovementOffset = movement.direction * movement.speed + new Vector3(0, movement.verticalSpeed, 0);
            currentMovementOffset *= Time.smoothDeltaTime;
            currentMovementOffset += platformMotion;
            
            // slideX comes from a slanted ceiling hit and is applied for one frame only.
            currentMovementOffset.x += movement.slideX * movement.slideFactor;
            movement.slideX = 0;
            
            movement.collisionFlags = controller.Move(currentMovementOffset);
            // The velocity is measured from the actual displacement, so collisions are included.
            movement.velocity = (trans.position - lastMoveToPosition) / Time.smoothDeltaTime;

            if (hasJetpack && !pushedUpward) {
                // Averaging with the real vertical velocity bleeds off jetpack speed when the
                // player is blocked, for example by a ceiling.
                movement.verticalSpeed = (movement.verticalSpeed + movement.velocity.y) / 2f;
            }

            // Records the contact spot so that next frame's platform displacement can be worked
            // out.
            if (activePlatform != null)
            {
                activeGlobalPlatformPoint = trans.position;
                activeLocalPlatformPoint = activePlatform.InverseTransformPoint(trans.position);
            }

            if (movement.direction.sqrMagnitude > 0.01f)
            {
                var rot = movement.rotationSmoothing;
                
                if (hasJetpack && !controller.isGrounded) 
                    rot = movement.jetpackRotationSmoothing;
                
                // LookRotation of a direction along x turns the character to face left or right.
                trans.rotation = Quaternion.Slerp (
                    trans.rotation,
                 Quaternion.LookRotation (movement.direction),
                 Time.smoothDeltaTime * rot);
            }

            // A jump ends on touching the ground, unless the jetpack is thrusting.
            if (controller.isGrounded)
                if (!hasJetpack || !jumpButton)
                    if (jump.jumping)
                    {
                        jump.jumping = false;
                        DidLand();
                        // When the speed is not near zero, the direction is renormalised from
                        // direction × speed.
                        var dir = movement.direction * movement.speed;
                        if (dir.sqrMagnitude > 0.01f)
                            movement.direction = dir.normalized;
                    }
            // Cleared each frame, so jumpButton reflects only this frame's input.
            jumpButton = false;
        }
    }

    public virtual void DidLand()
    {
        stepSound.Play(audio);
    }

    public virtual bool IsMovingPlatform(Rigidbody rb)
    {
        // Returns false for null. Otherwise true for any non-kinematic body, or for a kinematic
        // body tagged as a moving block.
        var result = rb != null;
        if (result)
        {
            result = !rb.isKinematic;
            if (!result)
                result = rb.gameObject.tag == cc.movingBlockPrefab.tag;
        }
        return result;
    }

    public virtual void OnControllerColliderHit(ControllerColliderHit hit)
    {
        // Tags are checked in order, and only the first match is handled.
        if (hit.gameObject && hit.gameObject.tag == cc.starPrefab.tag)
            cc.OnPlayerHitStar(hit.gameObject);
        else if (hit.gameObject && hit.gameObject.tag == cc.miniStarPrefab.tag)
            cc.OnPlayerHitMiniStar(hit.gameObject);
        else if (hit.gameObject && hit.gameObject.tag == cc.bombPrefab.tag)
            cc.OnPlayerHitBomb(hit.gameObject);
        else if (hit.gameObject && hit.gameObject.tag == cc.gravitySwitchPrefab.tag)
            cc.OnPlayerHitGravitySwitch(hit.gameObject);
        else if (hit.gameObject && hit.gameObject.tag == cc.jetpack.tag)
        {            
            // Deactivating the pickup stops it from being collected again.
            cc.jetpack.active = false;
            SetHasJetpack(true);        
        }
        else if (hit.gameObject && hit.gameObject.tag == cc.juliet.tag)
        {
            cc.juliet.active = false;
            SetHasJuliet(true);
            cc.ShowFireworks();
        }
        else if (hit.gameObject && hit.gameObject.tag == cc.julietDead.tag)
        {
            cc.StartCoroutine(cc.OnPlayerHitDeadJuliet());
        }
        else if (hit.moveDirection.y < -0.9f && hit.normal.y > 0.9f && IsMovingPlatform(hit.rigidbody))
        {
            activePlatform = hit.rigidbody.transform;
        }
        else
        {
            // Hitting a slanted underside while rising stores its sideways normal, and Update then
            // nudges the player along it.
            if (jump.jumping && hit.moveDirection.y > 0 && hit.normal.y < 0 && Mathf.Abs(hit.normal.x) > 0.01f)
            {
                movement.slideX = hit.normal.x;
            }
        
            TryToPushBody(hit);
        }
    }

    public virtual void SetHasJetpack(bool value)
    {
        // The early return stops repeated pickups from showing more tooltips.
        if (hasJetpack == value) return;
        
        hasJetpack = value;
        
        if (hasJetpack)
        {
            cc.SpawnTooltip("+1 jetpack");
            cc.starSound.Play(audio);
            // The jetpack swaps in its own gravity, and losing it restores defaultGravity.
            movement.gravity = movement.jetpackGravity;
        }
        else
        {
            cc.SpawnTooltip("-1 jetpack");
            movement.gravity = movement.defaultGravity;
        }
    }

    public virtual void SetHasHoverboard(bool value)
    {
        if (hasHoverboard == value) return;
        
        hasHoverboard = value;

        if (hasHoverboard)
        {
            cc.SpawnTooltip("+1 hoverboard");
            cc.starSound.Play(audio);
        }
        else
            cc.SpawnTooltip("-1 hoverboard");
    }

    public virtual bool GetHasJuliet()
    {
        return hasJuliet;
    }
    
    public virtual void SetHasJuliet(bool value)
    {
        // Ignored until Awake has found the sprite.
        if (sprite ==  null)
            return;

        if (hasJuliet == value) return;
        
        hasJuliet = value;
    }

    public virtual void TryToPushBody(ControllerColliderHit hit)
    {
        // No push when landing on the body: either moving steeply down or hitting a surface that
        // faces up.
        if (hit.moveDirection.y < -0.3f || hit.normal.y > 0.8f)
            return;
        
        Rigidbody rb = hit.rigidbody;
        if (rb == null) return;

        if (rb.isKinematic) return;

        var dir = hit.moveDirection;
        dir = new(dir.x, 0, 0); // only push horizontally
        
        // The push is horizontal, scaled by pushPower and by speed capped at run speed. For
        // example, 0.35 × min(8, 6) gives 2.1 along x.
        var push = dir * pushPower * Mathf.Min(movement.speed, GetRunSpeed());

        pushedUpward = false;

        // A jumping player hitting the body from below pushes with its full velocity, vertical
        // part included.
        if (jump.jumping && hit.moveDirection.y > 0 && hit.normal.y < 0)
        {
            push = movement.direction * movement.speed + new Vector3(0, movement.verticalSpeed, 0);
            pushedUpward = true;
        }
        
        // The body's velocity is replaced only when its speed is at most about 1.118 times the
        // push (√1.25), so faster bodies keep their motion.
        if (rb.velocity.sqrMagnitude <= push.sqrMagnitude * 1.25f)
            rb.velocity = push;
    }

    public virtual float GetSpeed()
    {
        return movement.speed;
    }

    public virtual Vector3 GetVelocity()
    {
        return movement.velocity;
    }

    public virtual bool IsMoving()
    {
        return movement.isMoving;
    }

    public virtual bool IsJumping()
    {
        return jump.jumping;
    }

    public virtual bool IsTouchingCeiling()
    {
        // Reflects the collisions from the most recent Move.
        return (movement.collisionFlags & CollisionFlags.CollidedAbove) != 0;
    }

    public virtual Vector3 GetDirection()
    {
        return movement.direction;
    }

    public virtual float GetHangTime()
    {
        return movement.hangTime;
    }

    public virtual void SetControllable(bool controllable)
    {
        canControl = controllable;
    }

    public virtual bool IsGrounded()
    {
        return controller.isGrounded;
    }

    /// <summary>
    /// Hoverboard speed replaces run speed while the hoverboard is held.
    /// </summary>
    float GetRunSpeed() => 
        !hasHoverboard ? movement.runSpeed : movement.hoverboardSpeed;
}
