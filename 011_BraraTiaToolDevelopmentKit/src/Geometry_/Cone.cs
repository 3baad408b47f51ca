namespace BraraTia.ToolDevelopmentKit.Geometry_
{
    /// <summary>
    /// A class representing a three-dimensional cone.
    /// </summary>
    public class Cone
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public Cone( )
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <remarks>Requires <c>source</c> != <c>null</c>.</remarks>
        /// <param name="source">The source.</param>
        public Cone( Cone source )
        {
            this.Set( source );
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <remarks>Requires <c>source</c> != <c>null</c> and <c>length(source)</c> == 2.</remarks>
        /// <param name="source">The source.</param>
        public Cone( float[] source )
        {
            this.Set( source );
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="radius">The radius of the cone base (a circle at the XZ plane).</param>
        /// <param name="height">The height of the cone (the <c>Y</c> axis).</param>
        public Cone( float radius, float height )
        {
            this.Set( radius, height );
        }


        // ＜プロパティ＞

        /// <summary>
        /// Gets the radius of the cone base (a circle at the XZ plane).
        /// </summary>
        public float Radius { get; private set; }

        /// <summary>
        /// Gets the height of the cone (the <c>Y</c> axis).
        /// </summary>
        public float Height { get; private set; }

        /// <summary>
        /// Sets parameters.
        /// </summary>
        /// <remarks>Requires <c>source</c> != <c>null</c>.</remarks>
        /// <param name="source">The source.</param>
        public void Set( Cone source )
        {
            Ensure.Argument.NotNull( source );

            this.Set( source.Radius, source.Height );
        }

        /// <summary>
        /// Sets parameters.
        /// </summary>
        /// <remarks>Requires <c>source</c> != <c>null</c> and <c>length(source)</c> == 2.</remarks>
        /// <param name="source">The source.</param>
        public void Set( float[] source )
        {
            Ensure.Argument.NotNull( source );
            // Exactly two floats are taken: base radius, then height.
            Ensure.Argument.True( 2 == source.Length );

            this.Set( source[0], source[1] );
        }

        /// <summary>
        /// Sets parameters.
        /// </summary>
        /// <param name="radius">The radius of the cone base (a circle at the XZ plane).</param>
        /// <param name="height">The height of the cone (the <c>Y</c> axis).</param>
        public void Set( float radius, float height )
        {
            // Neither value is validated, so zero or negative sizes are stored as given.
            this.Radius = radius;
            this.Height = height;
        }
    }
}
