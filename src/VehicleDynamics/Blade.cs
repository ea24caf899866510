/*
 * Models one snow-plow blade that rotates under a turn input and reports how much snow it moves.
 * Each frame UpdateBlade takes the snow depth reaching the blade and the vehicle speed, then turns
 * the blade, derives the snow cross-section, removal rate and its integral, throw distance, local
 * bounds and a world tip point, in that order. Configure must run before the first update because
 * it sets the percentage limits and the starting angle. positionCorrection is a sign that mirrors
 * the rotation and geometry for the left and right blades.
 */
using System;
using UnityEngine;
using VehiclePhysics;

namespace VehicleDynamics
{
    public class Blade : MonoBehaviour, IBlade
    {
        [SerializeField]
        private float positionCorrection;
        [SerializeField]
        private float maxTurnSpeed = 1f;
        [SerializeField]
        private Vector2 turnLimits;
        [SerializeField]
        private Vector3 size = Vector3.one;

        private Vector3 offset;
        private BoxCollider boxCollider;
        private float snowDiff;
        private float speed;
        private TrapezoidalQuadrature integral;
        private Bounds localBounds;
        private Vector2 percentageLimits;

        public float TurnInput { get; set; }
        public float TurnPercentage { get; private set; }
        public float TurnSpeed { get; private set; }
        public float Turn { get; private set; }
        public float TurnFromMinimum { get; private set; }
        public float Range { get; private set; }
        public float AffectedArea { get; private set; }
        public float AffectedHeight { get; private set; }
        public float ThrowingDistance { get; private set; }
        public float RemovingRate { get; private set; }
        public float SnowRemovedAccumulated { get; private set; }
        public Bounds LocalBounds { get { return localBounds; } }
        public Vector3 LimitPosition { get; private set; }

        public void Configure(float positionCorrection, float initialTurnPercentage, bool percentageInverted)
        {
            this.positionCorrection = positionCorrection;
            // When inverted the two limits swap, so a percentage of 0 maps to turnLimits.x instead
            // of turnLimits.y.
            percentageLimits.x = percentageInverted ? turnLimits.y : turnLimits.x;
            percentageLimits.y = percentageInverted ? turnLimits.x : turnLimits.y;
            // Percentage 0 gives percentageLimits.y. With limits (-30, 45), not inverted, and 0.2,
            // Lerp(45, -30, 0.2) = 30 degrees. The value is not clamped until the first
            // UpdateTurn.
            float turn = Mathf.Lerp(percentageLimits.y, percentageLimits.x, initialTurnPercentage);
            Turn = turn;
        }

        private void Awake()
        {
            localBounds = new Bounds();
            offset = Vector3.zero;
            // Shifts the gizmo box so it extends from the pivot toward the blade's own side and
            // rests on its base. OnValidate repeats this in the editor.
            offset.x = positionCorrection * 0.5f * size.x;
            offset.y = 0.5f * size.y;
            integral = new TrapezoidalQuadrature();
        }

        public void UpdateBlade(float snowDiff, float speed)
        {
            this.snowDiff = snowDiff;
            // Reversing counts as standing still, so the removal rate never goes negative.
            this.speed = Mathf.Max(0f, speed);
            // Turn is updated first because the area, throw and bounds steps all read the new
            // angle.
            UpdateTurn();
            CalculatedAffectedArea();
            CalculateSnowRemoved();
            CalculateThrowingDistance();
            CalculateBounds();
            CalculateLimitPosition();
        }

        private void UpdateTurn()
        {
            TurnSpeed = TurnInput * maxTurnSpeed;
            var deltaTurn = TurnSpeed * Time.deltaTime;
            Turn += deltaTurn;
            // Clamping also zeroes TurnSpeed, so a blade held against a limit reports no motion.
            ClampTurn();
            // Turn is in degrees about local up, with the sign flipped for the left blade.
            transform.localRotation = Quaternion.Euler(Vector3.up * Turn * positionCorrection);
            // Measured from percentageLimits.y. With limits (-30, 45) and Turn 30,
            // (30-45)/(-30-45) = 0.2. Range = 30 + 45 = 75, so TurnFromMinimum = 15.
            TurnPercentage = Mathf.InverseLerp(percentageLimits.y, percentageLimits.x, Turn);
            Range = Mathf.Abs(turnLimits.x) + Mathf.Abs(turnLimits.y);
            TurnFromMinimum = TurnPercentage * Range;
        }

        private void ClampTurn()
        {
            if (Turn > turnLimits.y)
            {
                Turn = turnLimits.y;
                TurnSpeed = 0f;
            }
            else if (Turn < turnLimits.x)
            {
                Turn = turnLimits.x;
                TurnSpeed = 0f;
            }
        }

        private void CalculatedAffectedArea()
        {
            AffectedHeight = Mathf.Min(snowDiff, size.y);
            // Uses the blade width projected across the travel direction. Width 2, Turn 60° and
            // height 0.3 give 2·0.5·0.3 = 0.3.
            AffectedArea = size.x * Mathf.Cos(Turn * Mathf.Deg2Rad) * AffectedHeight;
        }

        private void CalculateSnowRemoved()
        {
            RemovingRate = AffectedArea * speed;
            integral.Update(RemovingRate, Time.deltaTime);
            // The quadrature's SumArea is published as the accumulated removed amount.
            SnowRemovedAccumulated = integral.SumArea;
        }

        private void CalculateThrowingDistance()
        {
            var vt = speed * Mathf.Sin(Turn * Mathf.Deg2Rad);
            // Uses the speed component along the blade, v·sin(Turn), and divides its square by g.
            // Speed 10 at 30° gives 25/9.81 ≈ 2.55.
            ThrowingDistance = (vt * vt) / 9.81f;
        }

        private void CalculateBounds()
        {
            var turn = Turn * positionCorrection * Mathf.Deg2Rad;
            var w = size.x;
            Vector3 minPoint = Vector3.zero, maxPoint = Vector3.zero;

            var sin = Mathf.Sin(turn);
            var cos = Mathf.Cos(turn);

            // Computes the blade tip in the plane. Each axis fills either min or max, and the
            // other side stays 0, so the box spans from the pivot to the tip. Width 2 at Turn 30
            // with sign 1 gives max.x ≈ 1.73 and min.z = -1.
            var wcos = w * cos * positionCorrection;
            var wsin = w * sin * -1 * positionCorrection;

            if (wcos > 0)
                maxPoint.x = wcos;
            else
                minPoint.x = wcos;

            if (wsin > 0)
                maxPoint.z = wsin;
            else
                minPoint.z = wsin;

            Vector3 top = transform.position;
            top.y += size.y;
            // Measures the blade height as a world-up offset and converts it into the blade's
            // local space for max.y.
            top = transform.InverseTransformPoint(top);

            maxPoint.y = top.y;

            localBounds.SetMinMax(minPoint, maxPoint);
        }

        private void CalculateLimitPosition()
        {
            var point = size;
            // Picks the far top corner on this blade's side, which the gizmo draws as a green
            // sphere.
            point.x = positionCorrection * point.x;
            LimitPosition = transform.TransformPoint(point);
        }

        private void OnDrawGizmos()
        {
            Gizmos.matrix = Matrix4x4.identity;
            Gizmos.color = Color.green;
            Gizmos.DrawSphere(LimitPosition, 0.1f);

            Gizmos.matrix = transform.localToWorldMatrix;
            Gizmos.color = new Color(0.7f, 0.37f, 0.57f, .5f);
            Gizmos.DrawCube(offset, size);

            Gizmos.color = new Color(1.0f, 1.0f, 1.0f, .8f);
            Gizmos.DrawCube(new Vector3(offset.x, AffectedHeight / 2, offset.z), new Vector3(size.x, AffectedHeight, size.z));

            Gizmos.color = Color.blue;
            Gizmos.DrawRay(Vector3.right * offset.x * 2, Vector3.forward * ThrowingDistance);

            // Removes the blade's own local rotation so the bounds are drawn in the same frame in
            // which CalculateBounds rotated x and z by hand.
            var rotation = transform.rotation * Quaternion.Inverse(transform.localRotation);
            Gizmos.matrix = Matrix4x4.TRS(transform.position, rotation, Vector3.one);
            Gizmos.color = Color.yellow;
            Gizmos.DrawWireCube(localBounds.center, localBounds.size);
            Gizmos.DrawSphere(localBounds.min, 0.05f);
            Gizmos.DrawSphere(localBounds.max, 0.05f);

            Gizmos.matrix = Matrix4x4.identity;
        }

        private void OnValidate()
        {
            offset = Vector3.zero;
            offset.x = positionCorrection * 0.5f * size.x;
            offset.y = 0.5f * size.y;
        }
    }
}
