/*
 * Helpers that animation handlers call each frame to pose hydraulic parts: a cylinder is turned
 * toward its link, a bellcrank is posed from a triangle solve, and a telescopic cylinder is aimed
 * before its pistons are stacked toward the link.
 */
namespace TellaDor.Vehicles
{
    using UnityEngine;

    public abstract class MachineryAnimationHandler : BaseUserVehicleBehaviour
    {
        protected void UpdateCylinder(MachineryDescriptor.Cylinder cylinder)
        {
            // Up is perpendicular to both the axis-to-link direction and the axis's right, so
            // LookAt turns the cylinder about that right axis without rolling it.
            var up = Vector3.Cross( cylinder.link.position - cylinder.axis.position , cylinder.axis.right); 
            cylinder.axis.LookAt(cylinder.link, up);
            cylinder.piston.position = cylinder.link.position;
        }

        protected void UpdateBellcrank(MachineryDescriptor.Bellcrank bellcrank, TriangleSolver triangleSolver, Vector3 up, float bellcrankRotationCorrector = 1f)
        {
            var cylinderRoot = bellcrank.axis.position;
            var cylinderLength = bellcrank.bellcrankLength;
            var bucketRoot = bellcrank.bucketAxis.position;
            var bucketLength = bellcrank.bellcrankBucketLength;
            // The solver gets the two pivots and the two arm lengths; its PointC is the shared
            // joint that both arms then face.
            triangleSolver.Update(cylinderRoot, cylinderLength, bucketRoot, bucketLength, up);
            var joint = triangleSolver.PointC;
            bellcrank.axis.LookAt(joint,  bellcrankRotationCorrector * triangleSolver.Dir);  
            bellcrank.bucketAxis.LookAt(joint,  bellcrankRotationCorrector * triangleSolver.Dir);  
        }

        protected void UpdateTelescopicCylinder(MachineryDescriptor.TelescopicCylinder telescopicCylinder)
        {
            UpdateCylinder(telescopicCylinder);
            UpdatePistons(telescopicCylinder);
        }

        private void UpdateCylinder(MachineryDescriptor.TelescopicCylinder telescopicCylinder)
        {
            // Builds up from the link's right rather than the axis's right, and moves no piston.
            var up = Vector3.Cross( telescopicCylinder.link.position - telescopicCylinder.axis.position , telescopicCylinder.link.right); 
            telescopicCylinder.axis.LookAt(telescopicCylinder.link, up);
        }
        
        private void UpdatePistons(MachineryDescriptor.TelescopicCylinder telescopicCylinder)
        {
            var link = telescopicCylinder.link;
            var cylinder = telescopicCylinder.axis.transform;
            
            for (var i = 0; i < telescopicCylinder.pistons.Length; i++)
            {
                var piston = telescopicCylinder.pistons[i];
                // Measured from the previous segment, so each piston takes only the remaining gap:
                // a gap of 2.5 with three shiftable pistons of length 1 lined up toward the link
                // gives 1, 1 and 0.5. A non-shiftable piston always takes its full length, and
                // each next piston is placed along this piston's forward.
                float distance = Vector3.Distance(cylinder.position, link.position);
                float movableDistance = piston.canShift ? Mathf.Min(distance, piston.length) : piston.length;
                piston.t.position = cylinder.position + (cylinder.forward * movableDistance);
                cylinder = piston.t;
            }
        }
    }
}
