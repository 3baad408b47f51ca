using System;
using BraraTia.ToolDevelopmentKit.ComponentModel;

namespace BraraTia.ToolDevelopmentKit
{
    /// <summary>
    /// Base of the bounding volumes (OrientedBoundingBox, AxisAlignedBoundingBox, BoundingSphere).
    /// </summary>
    public abstract class BoundingVolume : ObservableObject, ICloneable, ISettable
    {
        public abstract object Clone();

        public abstract void Set(object source);
    }

    /// <summary>
    /// Axis-aligned box given by its center and its size along each axis.
    /// </summary>
    public class AxisAlignedBoundingBox : BoundingVolume
    {
        private Vector3 centerPosition = new Vector3();
        private Vector3 size = new Vector3(1.0f, 1.0f, 1.0f);

        public Vector3 CenterPosition
        {
            get { return this.centerPosition; }
            set { Ensure.Argument.NotNull(value); this.centerPosition.Set(value); }
        }

        public Vector3 Size
        {
            get { return this.size; }
            set { Ensure.Argument.NotNull(value); this.size.Set(value); }
        }

        public override object Clone()
        {
            var clone = new AxisAlignedBoundingBox();
            clone.Set(this);
            return clone;
        }

        public override void Set(object source)
        {
            var box = source as AxisAlignedBoundingBox;
            Ensure.Argument.NotNull(box);
            CenterPosition = box.CenterPosition;
            Size = box.Size;
        }
    }

    /// <summary>
    /// Sphere given by its center and radius.
    /// </summary>
    public class BoundingSphere : BoundingVolume
    {
        private readonly Vector3 centerPosition = new Vector3();

        public Vector3 CenterPosition
        {
            get { return this.centerPosition; }
        }

        public float Radius { get; set; }

        /// <summary>
        /// Centers the sphere on the middle of the points' bounds and takes the farthest point as
        /// the radius, so every point lies inside.
        /// </summary>
        public void Set(Vector3[] points)
        {
            var bounds = new Geometry_.AABB();
            bounds.Set(points);
            CenterPosition.Set((bounds.Minimum + bounds.Maximum) / 2.0f);

            float radius = 0.0f;
            foreach (var point in points)
            {
                radius = Math.Max(radius, (point - CenterPosition).Length);
            }
            Radius = radius;
        }

        public override object Clone()
        {
            var clone = new BoundingSphere();
            clone.Set(this);
            return clone;
        }

        public override void Set(object source)
        {
            var sphere = source as BoundingSphere;
            Ensure.Argument.NotNull(sphere);
            CenterPosition.Set(sphere.CenterPosition);
            Radius = sphere.Radius;
        }
    }
}
