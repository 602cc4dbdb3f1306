/*
 * Draws debug wireframes with Debug.DrawLine: a circle approximated by straight segments, and the
 * twelve edges of an axis-aligned box. Both only emit lines, which show for the frame they are
 * drawn in.
 */
using UnityEngine;

public class DebugDraw
{
    /// <summary>
    /// Source http://wiki.unity3d.com/index.php/DrawCircle
    /// </summary>
    public static void DrawCircle( Vector3 center , float radius , Vector3 upAxis , uint numberOfSubdivisions , Color color )
    {
        // The circle is built in the XZ plane around local Y, then rotated so that Y points along
        // upAxis.
        Quaternion rotationToWorld = Quaternion.FromToRotation( Vector3.up , upAxis );

        // Angle per segment; with 4 subdivisions step is π/2 and the points fall at 0, π/2, π and
        // 3π/2, drawing a square.
        float step = ( 2.0f * Mathf.PI ) / numberOfSubdivisions;

        // calculate first point on circle
        Vector3 currentCircleSegmentEndPoint = new Vector3( radius , 0.0f , 0.0f );
        currentCircleSegmentEndPoint = rotationToWorld * currentCircleSegmentEndPoint;
        currentCircleSegmentEndPoint = center + currentCircleSegmentEndPoint;
        Vector3 firstCircleSegmentEndPoint = currentCircleSegmentEndPoint;

        // Each pass draws from the previous point to the next; starting at step skips the angle-0
        // point already made above.
        for ( float i = step ; i < ( 2.0f * Mathf.PI ) ; i += step )
        {
            Vector3 newDebugCircleSegment = new Vector3( radius * Mathf.Cos( i ) , 0.0f , radius * Mathf.Sin( i ) );
            newDebugCircleSegment = rotationToWorld * newDebugCircleSegment;
            newDebugCircleSegment = center + newDebugCircleSegment;

            Debug.DrawLine( currentCircleSegmentEndPoint , newDebugCircleSegment , color );

            currentCircleSegmentEndPoint = newDebugCircleSegment;
        }

        // Closes the loop from the last point back to the first, which gives the fourth side in
        // the square example.
        Debug.DrawLine( currentCircleSegmentEndPoint , firstCircleSegmentEndPoint , color );
    }

    public static void DrawBound( Bounds bound , Color color )
    {
        // Corners a, c, e and g lie on the minimum-z face, and b, d, f and h lie on the maximum-z
        // face.
        Vector3 a = new Vector3( -bound.extents.x , -bound.extents.y , -bound.extents.z ) + bound.center;
        Vector3 c = new Vector3( -bound.extents.x , bound.extents.y , -bound.extents.z ) + bound.center;
        Vector3 e = new Vector3( bound.extents.x , -bound.extents.y , -bound.extents.z ) + bound.center;
        Vector3 g = new Vector3( bound.extents.x , bound.extents.y , -bound.extents.z ) + bound.center;
        Vector3 b = new Vector3( -bound.extents.x , -bound.extents.y , bound.extents.z ) + bound.center;
        Vector3 d = new Vector3( -bound.extents.x , bound.extents.y , bound.extents.z ) + bound.center;
        Vector3 f = new Vector3( bound.extents.x , -bound.extents.y , bound.extents.z ) + bound.center;
        Vector3 h = new Vector3( bound.extents.x , bound.extents.y , bound.extents.z ) + bound.center;

        // Outline of the minimum-z face, then of the maximum-z face, then the four edges joining
        // them.
        Debug.DrawLine( a , c , color );
        Debug.DrawLine( c , g , color );
        Debug.DrawLine( g , e , color );
        Debug.DrawLine( e , a , color );

        Debug.DrawLine( b , d , color );
        Debug.DrawLine( d , h , color );
        Debug.DrawLine( h , f , color );
        Debug.DrawLine( f , b , color );

        Debug.DrawLine( a , b , color );
        Debug.DrawLine( c , d , color );
        Debug.DrawLine( e , f , color );
        Debug.DrawLine( g , h , color );
    }
}
