// Stand-in for the kinematic character motor (namespace KinematicCharacterController), which no
// registry here serves: a small working replacement over a flat floor at y = 0, with only the members
// that PlayerMovement, the example and the tests call. It has no walls, slopes or collision response;
// the character's capsule stays upright.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace KinematicCharacterController
{
    public interface ICharacterController
    {
        void UpdateRotation(ref Quaternion currentRotation, float deltaTime);
        void UpdateVelocity(ref Vector3 currentVelocity, float deltaTime);
        void BeforeCharacterUpdate(float deltaTime);
        void PostGroundingUpdate(float deltaTime);
        void AfterCharacterUpdate(float deltaTime);
        bool IsColliderValidForCollisions(Collider coll);
        void OnGroundHit(Collider hitCollider, Vector3 hitNormal, Vector3 hitPoint, ref HitStabilityReport hitStabilityReport);
        void OnMovementHit(Collider hitCollider, Vector3 hitNormal, Vector3 hitPoint, ref HitStabilityReport hitStabilityReport);
        void ProcessHitStabilityReport(Collider hitCollider, Vector3 hitNormal, Vector3 hitPoint,
            Vector3 atCharacterPosition, Quaternion atCharacterRotation, ref HitStabilityReport hitStabilityReport);
        void OnDiscreteCollisionDetected(Collider hitCollider);
    }

    public struct HitStabilityReport
    {
    }

    public struct CharacterGroundingReport
    {
        public bool FoundAnyGround, IsStableOnGround, SnappingPrevented;
        public Vector3 GroundNormal, InnerGroundNormal, OuterGroundNormal, GroundPoint;
    }

    public class KinematicCharacterMotor : MonoBehaviour
    {
        public ICharacterController CharacterController;
        public CapsuleCollider Capsule;
        public LayerMask CollidableLayers;
        // The boxes of the world that CharacterOverlap can meet, standing in for the physics scene.
        public List<BoxCollider> WorldBoxes = new List<BoxCollider>();
        public CharacterGroundingReport GroundingStatus;

        public Vector3 TransientPosition { get; private set; }
        public Quaternion TransientRotation { get; private set; }
        public Vector3 CharacterUp => TransientRotation * Vector3.up;
        public Vector3 CharacterForward => TransientRotation * Vector3.forward;

        private Vector3 velocity;
        private float mustUngroundTime;

        private void OnEnable()
        {
            TransientPosition = transform.position;
            TransientRotation = transform.rotation;
        }

        public void SetRotation(Quaternion rotation, bool bypassInterpolation = true)
        {
            TransientRotation = rotation;
            transform.rotation = rotation;
        }

        public void SetCapsuleDimensions(float radius, float height, float yOffset)
        {
            Capsule.radius = radius;
            Capsule.height = height;
            Capsule.center = new Vector3(0f, yOffset, 0f);
        }

        public Vector3 GetDirectionTangentToSurface(Vector3 direction, Vector3 surfaceNormal)
        {
            Vector3 directionRight = Vector3.Cross(direction, CharacterUp);
            return Vector3.Cross(surfaceNormal, directionRight).normalized;
        }

        // Skips ground probing for the given time, so that a jump can leave the ground.
        public void ForceUnground(float time = 0.1f)
        {
            mustUngroundTime = time;
        }

        // Counts the world's boxes that meet the capsule at this pose, leaving out those the controller refuses.
        public int CharacterOverlap(Vector3 position, Quaternion rotation, Collider[] overlappedColliders,
            LayerMask layers, QueryTriggerInteraction triggerInteraction, float inflate = 0f)
        {
            Vector3 center = position + rotation * Capsule.center;
            float radius = Capsule.radius + inflate;
            float halfSegment = Math.Max(Capsule.height * 0.5f - Capsule.radius, 0f);
            int count = 0;
            foreach (BoxCollider box in WorldBoxes)
            {
                if (count == overlappedColliders.Length || !CharacterController.IsColliderValidForCollisions(box))
                {
                    continue;
                }
                Vector3 boxCenter = box.transform.position + box.center, half = box.size * 0.5f;
                // Gaps between the capsule's upright segment and the box on each axis.
                float dx = Math.Max(Math.Abs(center.x - boxCenter.x) - half.x, 0f);
                float dy = Math.Max(Math.Abs(center.y - boxCenter.y) - half.y - halfSegment, 0f);
                float dz = Math.Max(Math.Abs(center.z - boxCenter.z) - half.z, 0f);
                if (dx * dx + dy * dy + dz * dz < radius * radius)
                {
                    overlappedColliders[count++] = box;
                }
            }
            return count;
        }

        // One step of the character: grounding, rotation, velocity, move, then the transform follows.
        private void FixedUpdate()
        {
            float deltaTime = Time.deltaTime;
            CharacterController.BeforeCharacterUpdate(deltaTime);

            mustUngroundTime -= deltaTime;
            Vector3 position = TransientPosition;
            bool grounded = position.y <= 0f && mustUngroundTime <= 0f;
            GroundingStatus = new CharacterGroundingReport
            {
                FoundAnyGround = grounded,
                IsStableOnGround = grounded,
                GroundNormal = Vector3.up,
                InnerGroundNormal = Vector3.up,
                OuterGroundNormal = Vector3.up,
                GroundPoint = new Vector3(position.x, 0f, position.z)
            };
            if (grounded)
            {
                HitStabilityReport report = new HitStabilityReport();
                CharacterController.OnGroundHit(null, Vector3.up, GroundingStatus.GroundPoint, ref report);
            }
            CharacterController.PostGroundingUpdate(deltaTime);

            Quaternion rotation = TransientRotation;
            CharacterController.UpdateRotation(ref rotation, deltaTime);
            TransientRotation = rotation;
            CharacterController.UpdateVelocity(ref velocity, deltaTime);

            position += velocity * deltaTime;
            if (position.y < 0f)
            {
                // Landing on the floor cancels the downward speed.
                position.y = 0f;
                velocity.y = Math.Max(velocity.y, 0f);
            }
            TransientPosition = position;
            CharacterController.AfterCharacterUpdate(deltaTime);

            transform.position = TransientPosition;
            transform.rotation = TransientRotation;
        }
    }
}
