/*
 * Engine stand-in: a 4x4 transform matrix for column vectors.
 */
using System;

namespace UnityEngine
{
    // Fields are named mRowColumn; points are column vectors, so the translation sits in m03, m13, m23.
    [Serializable]
    public struct Matrix4x4
    {
        public float m00;
        public float m10;
        public float m20;
        public float m30;
        public float m01;
        public float m11;
        public float m21;
        public float m31;
        public float m02;
        public float m12;
        public float m22;
        public float m32;
        public float m03;
        public float m13;
        public float m23;
        public float m33;

        public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
        {
            float xx = q.x * q.x;
            float yy = q.y * q.y;
            float zz = q.z * q.z;
            float xy = q.x * q.y;
            float xz = q.x * q.z;
            float yz = q.y * q.z;
            float wx = q.w * q.x;
            float wy = q.w * q.y;
            float wz = q.w * q.z;
            Matrix4x4 m = new Matrix4x4();
            m.m00 = (1f - 2f * (yy + zz)) * s.x;
            m.m10 = 2f * (xy + wz) * s.x;
            m.m20 = 2f * (xz - wy) * s.x;
            m.m01 = 2f * (xy - wz) * s.y;
            m.m11 = (1f - 2f * (xx + zz)) * s.y;
            m.m21 = 2f * (yz + wx) * s.y;
            m.m02 = 2f * (xz + wy) * s.z;
            m.m12 = 2f * (yz - wx) * s.z;
            m.m22 = (1f - 2f * (xx + yy)) * s.z;
            m.m03 = pos.x;
            m.m13 = pos.y;
            m.m23 = pos.z;
            m.m33 = 1f;
            return m;
        }

        public Vector3 MultiplyPoint3x4(Vector3 point)
        {
            return new Vector3(
                m00 * point.x + m01 * point.y + m02 * point.z + m03,
                m10 * point.x + m11 * point.y + m12 * point.z + m13,
                m20 * point.x + m21 * point.y + m22 * point.z + m23);
        }

        // Gauss-Jordan elimination with partial pivoting; a singular matrix gives the zero matrix.
        public Matrix4x4 inverse
        {
            get
            {
                float[] a = ToArray();
                float[] inv = new float[16];
                for (int i = 0; i < 4; i++)
                {
                    inv[i * 4 + i] = 1f;
                }
                for (int col = 0; col < 4; col++)
                {
                    int pivot = col;
                    for (int row = col + 1; row < 4; row++)
                    {
                        if (Math.Abs(a[row * 4 + col]) > Math.Abs(a[pivot * 4 + col]))
                        {
                            pivot = row;
                        }
                    }
                    if (a[pivot * 4 + col] == 0f)
                    {
                        return new Matrix4x4();
                    }
                    for (int k = 0; k < 4; k++)
                    {
                        float t = a[col * 4 + k];
                        a[col * 4 + k] = a[pivot * 4 + k];
                        a[pivot * 4 + k] = t;
                        t = inv[col * 4 + k];
                        inv[col * 4 + k] = inv[pivot * 4 + k];
                        inv[pivot * 4 + k] = t;
                    }
                    float scale = 1f / a[col * 4 + col];
                    for (int k = 0; k < 4; k++)
                    {
                        a[col * 4 + k] *= scale;
                        inv[col * 4 + k] *= scale;
                    }
                    for (int row = 0; row < 4; row++)
                    {
                        float factor = a[row * 4 + col];
                        if (row == col || factor == 0f)
                        {
                            continue;
                        }
                        for (int k = 0; k < 4; k++)
                        {
                            a[row * 4 + k] -= factor * a[col * 4 + k];
                            inv[row * 4 + k] -= factor * inv[col * 4 + k];
                        }
                    }
                }
                return FromArray(inv);
            }
        }

        public static Matrix4x4 operator *(Matrix4x4 lhs, Matrix4x4 rhs)
        {
            float[] a = lhs.ToArray();
            float[] b = rhs.ToArray();
            float[] r = new float[16];
            for (int row = 0; row < 4; row++)
            {
                for (int col = 0; col < 4; col++)
                {
                    float sum = 0f;
                    for (int k = 0; k < 4; k++)
                    {
                        sum += a[row * 4 + k] * b[k * 4 + col];
                    }
                    r[row * 4 + col] = sum;
                }
            }
            return FromArray(r);
        }

        // Row-major copy: index = row * 4 + column.
        private float[] ToArray()
        {
            return new float[] { m00, m01, m02, m03, m10, m11, m12, m13, m20, m21, m22, m23, m30, m31, m32, m33 };
        }

        private static Matrix4x4 FromArray(float[] a)
        {
            Matrix4x4 m = new Matrix4x4();
            m.m00 = a[0];
            m.m01 = a[1];
            m.m02 = a[2];
            m.m03 = a[3];
            m.m10 = a[4];
            m.m11 = a[5];
            m.m12 = a[6];
            m.m13 = a[7];
            m.m20 = a[8];
            m.m21 = a[9];
            m.m22 = a[10];
            m.m23 = a[11];
            m.m30 = a[12];
            m.m31 = a[13];
            m.m32 = a[14];
            m.m33 = a[15];
            return m;
        }
    }
}
