using System;
using UnityEngine;

// converts between coordinate systems.
// we use this when the terrain renderer is deforming the terrain around a sphere.
internal class Converter 
{

    /// Convert a direction vector to two angles, theta and phi. These spherical angles describe a vector pointing
    /// in the same direction. If a projection is shorter than the tolerance, the matching angle is set to zero.
    public static void CartesianToSpherical(Vector3 v, ref float theta, ref float phi, float tolerance)
    {
        // Using Atan2-function because it can handle a wide variety of inputs and forms.
        // It is debatable about whether both x,y and z-coordinates are zero, then no real theta can be found
        // and it might as well be undefined instead of 0. Atan2-returns 0 in that case. 
        // UV-mapping a sphere with this library require theta-value to equal zero, so we want it to be zero.

        // Not accurate, but gives the solution theta = 0, if the x- and z-coordinates are zero.
        Vector2 xzProj = new Vector2(v.z, v.x);
        // Theta is measured in radians from +Z toward +X in (-π, π], e.g. (1,0,0) gives π/2 and
        // (0,0,1) gives 0. Only the magnitude of xzProj is used.
        theta = xzProj.magnitude < tolerance ? 0 : Mathf.Atan2(v.x, v.z);

        // It is important to check the magnitude of input vectors against either 0 or some number (e.g. 0.000001).
        // Otherwise the angles will not be accurate. This is what the tolerance
        // are for.

        // Atan2 cannot handle x,y both zero, and even if it could, it would face problems with the UV-mapping
        // of the sphere. This is the best solution, even if it is not necessarily what the user want.

        // Fudging with the angles, so the same phi-angle is found just like in UV-mapped sphere. This is a
        // much better solution than the usual phi = Mathf.Atan2(v.y, v.magnitude);
        Vector2 magy = new Vector2(v.y, xzProj.magnitude);
        // Phi is the elevation above the XZ plane in [-π/2, π/2], e.g. (0,1,0) gives π/2. magy's
        // length equals v's, so the tolerance is tested against the whole vector.
        phi = magy.magnitude < tolerance ? 0 : Mathf.Atan2(v.y, xzProj.magnitude);
    }

    /// Builds a rotation matrix whose columns are the right, up and forward vectors.
    public static Matrix4x4 DirectionVectorsToRotationMatrix(Vector3 forward, Vector3 right, Vector3 up)
    {
        // Starting from identity keeps the last row and column at (0,0,0,1) with no translation.
        // The vectors are stored as given, neither normalized nor made orthogonal.
        Matrix4x4 mat = Matrix4x4.identity;
        mat.SetColumn(0, right);                    // The first column of the matrix is x-direction (right)
        mat.SetColumn(1, up);                       // The second column of the matrix is y-direction (up).  
        mat.SetColumn(2, forward);                  // NOTE: Unity uses this convention! (http://unity3d.com/support/documentation/Manual/WriteableTexturesScriptTutorial.html).
        return mat;
    }

}
