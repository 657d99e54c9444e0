// Stand-in for the Unity engine: a 4x4 transformation matrix.
namespace UnityEngine
{
	public struct Matrix4x4
	{
		public float m00, m01, m02, m03;
		public float m10, m11, m12, m13;
		public float m20, m21, m22, m23;
		public float m30, m31, m32, m33;

		public static Matrix4x4 identity
		{
			get
			{
				Matrix4x4 m = new Matrix4x4();
				m.m00 = 1f;
				m.m11 = 1f;
				m.m22 = 1f;
				m.m33 = 1f;
				return m;
			}
		}

		public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
		{
			Matrix4x4 r;
			r.m00 = a.m00 * b.m00 + a.m01 * b.m10 + a.m02 * b.m20 + a.m03 * b.m30;
			r.m01 = a.m00 * b.m01 + a.m01 * b.m11 + a.m02 * b.m21 + a.m03 * b.m31;
			r.m02 = a.m00 * b.m02 + a.m01 * b.m12 + a.m02 * b.m22 + a.m03 * b.m32;
			r.m03 = a.m00 * b.m03 + a.m01 * b.m13 + a.m02 * b.m23 + a.m03 * b.m33;
			r.m10 = a.m10 * b.m00 + a.m11 * b.m10 + a.m12 * b.m20 + a.m13 * b.m30;
			r.m11 = a.m10 * b.m01 + a.m11 * b.m11 + a.m12 * b.m21 + a.m13 * b.m31;
			r.m12 = a.m10 * b.m02 + a.m11 * b.m12 + a.m12 * b.m22 + a.m13 * b.m32;
			r.m13 = a.m10 * b.m03 + a.m11 * b.m13 + a.m12 * b.m23 + a.m13 * b.m33;
			r.m20 = a.m20 * b.m00 + a.m21 * b.m10 + a.m22 * b.m20 + a.m23 * b.m30;
			r.m21 = a.m20 * b.m01 + a.m21 * b.m11 + a.m22 * b.m21 + a.m23 * b.m31;
			r.m22 = a.m20 * b.m02 + a.m21 * b.m12 + a.m22 * b.m22 + a.m23 * b.m32;
			r.m23 = a.m20 * b.m03 + a.m21 * b.m13 + a.m22 * b.m23 + a.m23 * b.m33;
			r.m30 = a.m30 * b.m00 + a.m31 * b.m10 + a.m32 * b.m20 + a.m33 * b.m30;
			r.m31 = a.m30 * b.m01 + a.m31 * b.m11 + a.m32 * b.m21 + a.m33 * b.m31;
			r.m32 = a.m30 * b.m02 + a.m31 * b.m12 + a.m32 * b.m22 + a.m33 * b.m32;
			r.m33 = a.m30 * b.m03 + a.m31 * b.m13 + a.m32 * b.m23 + a.m33 * b.m33;
			return r;
		}

		/// <summary>Transforms a point by the rotation/scale part plus translation (no projective divide).</summary>
		public Vector3 MultiplyPoint3x4(Vector3 p)
		{
			return new Vector3(
				m00 * p.x + m01 * p.y + m02 * p.z + m03,
				m10 * p.x + m11 * p.y + m12 * p.z + m13,
				m20 * p.x + m21 * p.y + m22 * p.z + m23);
		}

		/// <summary>Transforms a direction (no translation).</summary>
		public Vector3 MultiplyVector(Vector3 v)
		{
			return new Vector3(
				m00 * v.x + m01 * v.y + m02 * v.z,
				m10 * v.x + m11 * v.y + m12 * v.z,
				m20 * v.x + m21 * v.y + m22 * v.z);
		}

		/// <summary>Translation * rotation * scale.</summary>
		public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
		{
			float x2 = q.x * 2f, y2 = q.y * 2f, z2 = q.z * 2f;
			float xx = q.x * x2, yy = q.y * y2, zz = q.z * z2;
			float xy = q.x * y2, xz = q.x * z2, yz = q.y * z2;
			float wx = q.w * x2, wy = q.w * y2, wz = q.w * z2;
			Matrix4x4 m;
			m.m00 = (1f - yy - zz) * s.x;
			m.m01 = (xy - wz) * s.y;
			m.m02 = (xz + wy) * s.z;
			m.m03 = pos.x;
			m.m10 = (xy + wz) * s.x;
			m.m11 = (1f - xx - zz) * s.y;
			m.m12 = (yz - wx) * s.z;
			m.m13 = pos.y;
			m.m20 = (xz - wy) * s.x;
			m.m21 = (yz + wx) * s.y;
			m.m22 = (1f - xx - yy) * s.z;
			m.m23 = pos.z;
			m.m30 = 0f;
			m.m31 = 0f;
			m.m32 = 0f;
			m.m33 = 1f;
			return m;
		}

		/// <summary>General inverse; all zeros when the matrix is singular.</summary>
		public Matrix4x4 inverse
		{
			get
			{
				double a00 = m00, a01 = m01, a02 = m02, a03 = m03;
				double a10 = m10, a11 = m11, a12 = m12, a13 = m13;
				double a20 = m20, a21 = m21, a22 = m22, a23 = m23;
				double a30 = m30, a31 = m31, a32 = m32, a33 = m33;
				// 2x2 minors of the top two rows (s) and bottom two rows (c).
				double s0 = a00 * a11 - a10 * a01;
				double s1 = a00 * a12 - a10 * a02;
				double s2 = a00 * a13 - a10 * a03;
				double s3 = a01 * a12 - a11 * a02;
				double s4 = a01 * a13 - a11 * a03;
				double s5 = a02 * a13 - a12 * a03;
				double c5 = a22 * a33 - a32 * a23;
				double c4 = a21 * a33 - a31 * a23;
				double c3 = a21 * a32 - a31 * a22;
				double c2 = a20 * a33 - a30 * a23;
				double c1 = a20 * a32 - a30 * a22;
				double c0 = a20 * a31 - a30 * a21;
				double det = s0 * c5 - s1 * c4 + s2 * c3 + s3 * c2 - s4 * c1 + s5 * c0;
				Matrix4x4 r = new Matrix4x4();
				if (det == 0.0)
				{
					return r;
				}
				double k = 1.0 / det;
				r.m00 = (float)((a11 * c5 - a12 * c4 + a13 * c3) * k);
				r.m01 = (float)((-a01 * c5 + a02 * c4 - a03 * c3) * k);
				r.m02 = (float)((a31 * s5 - a32 * s4 + a33 * s3) * k);
				r.m03 = (float)((-a21 * s5 + a22 * s4 - a23 * s3) * k);
				r.m10 = (float)((-a10 * c5 + a12 * c2 - a13 * c1) * k);
				r.m11 = (float)((a00 * c5 - a02 * c2 + a03 * c1) * k);
				r.m12 = (float)((-a30 * s5 + a32 * s2 - a33 * s1) * k);
				r.m13 = (float)((a20 * s5 - a22 * s2 + a23 * s1) * k);
				r.m20 = (float)((a10 * c4 - a11 * c2 + a13 * c0) * k);
				r.m21 = (float)((-a00 * c4 + a01 * c2 - a03 * c0) * k);
				r.m22 = (float)((a30 * s4 - a31 * s2 + a33 * s0) * k);
				r.m23 = (float)((-a20 * s4 + a21 * s2 - a23 * s0) * k);
				r.m30 = (float)((-a10 * c3 + a11 * c1 - a12 * c0) * k);
				r.m31 = (float)((a00 * c3 - a01 * c1 + a02 * c0) * k);
				r.m32 = (float)((-a30 * s3 + a31 * s1 - a32 * s0) * k);
				r.m33 = (float)((a20 * s3 - a21 * s1 + a22 * s0) * k);
				return r;
			}
		}
	}
}
