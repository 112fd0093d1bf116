/*
 * Samples a curve through a list of points at whole-number x steps, using Lagrange weights, Newton
 * divided differences, or a natural cubic spline whose second derivatives come from the
 * tridiagonal solver. Each fit method first replaces the shared OpList, Xs and Ys fields with new
 * lists. It fills Xs with the sample positions and returns Ys, so a list returned by an earlier
 * call is not altered by a later one. Equal X values cause float divisions by zero, which give
 * infinities or NaN rather than exceptions.
 */
using System.Collections.Generic;
using System.Drawing;


namespace DalviVik
{
    /// <summary>
    /// Provides interpolation
    /// </summary>
    class MathInterpolation
    {
        /// <summary>
        /// Holds one sample's Lagrange basis weights, one per input point, in input order.
        /// </summary>
        private struct Operators
        {
            public List<float> Operatos;
        }

        List<Operators> OpList;//Operator list
        List<float> Xs, Ys;
        /// <summary>
        /// Interpolation using Lagrange polynomials
        /// </summary>
        /// <param name="pointList"></param>
        /// <returns></returns>
        public List<float> fitLagrange(List<PointF> pointList)
        {
            this.OpList = new List<Operators>();
            this.Xs = new List<float>();
            this.Ys = new List<float>();

            int Numberdata = pointList.Count;//Lagrange data count 
            if (Numberdata > 0)//考慮是否只有1個點需要連接
            {
                Operators MathFactorized;//數學因子的類別
                #region 產生Z(Operator)
                // Samples integer x from 1 while x < lastX + 1, whatever the first point's X is. A
                // last X of 3 yields 1, 2, 3, and a last X below 1 yields no samples.
                for (int i = 1; i < (pointList[Numberdata - 1].X + 1); i++)
                {
                    List<float> Operators = new List<float>();
                    for (int j = 0; j < Numberdata; j++)
                    {
                        Operators.Add(1);
                    }
                    for (int p = 0; p < Operators.Count; p++)
                    {
                        for (int q = 0; q < Numberdata; q++)
                        {
                            // Basis weight p is the product over every q≠p of (x − xq)/(xp − xq).
                            // For points (1,1),(2,4),(3,9) at x=2 the weights are 0, 1, 0.
                            if (p != q)
                                Operators[p] *= ((i - pointList[q].X) / (pointList[p].X - pointList[q].X));
                        }
                    }
                    MathFactorized.Operatos = Operators;
                    // Adding the struct stores a copy, which still refers to this iteration's
                    // fresh list.
                    this.OpList.Add(MathFactorized);
                    this.Xs.Add(i);
                }
                #endregion
                #region 產生Y(Process Value) Y=z1(x)*f(x1)+z2(x)*f(x2)+...+zn(x)*f(xn))
                foreach (Operators os in this.OpList)
                {
                    float _Y = 0;
                    for (int p = 0; p < Numberdata; p++)
                    {
                        // Weighted sum of the ys; with the weights above it gives 4 at x=2.
                        _Y += os.Operatos[p] * pointList[p].Y;
                    }
                    this.Ys.Add(_Y);
                }
                #endregion
            }
            return this.Ys;
        }

        /// <summary>
        /// Fitting Newton
        /// </summary>
        /// <param name="pointList"></param>
        /// <returns></returns>
        public List<float> fitNewton(List<PointF> pointList)
        {
            this.OpList = new List<Operators>();
            this.Xs = new List<float>();
            this.Ys = new List<float>();

            int Numberdata = pointList.Count;//data count
            // Starts as the ys and becomes the divided-difference table; newTonTemp keeps the xs.
            float[] newTonResult = new float[Numberdata];
            float[] newTonTemp = new float[Numberdata];
            for (int i = 0; i < Numberdata; i++)
            {
                newTonTemp[i] = pointList[i].X;
                newTonResult[i] = pointList[i].Y;
            }

            if (Numberdata > 0)
            {
                // Overwrites divided differences in place from the front, so afterward entry j
                // holds f[xj..x(n-1)]. For (1,1),(2,4),(3,9) the array becomes 1, 5, 9.
                for (int m = 1; m <= Numberdata - 1; m++)
                {
                    for (int j = 0; j <= Numberdata - 1 - m; j++)
                    {
                        newTonResult[j] = (newTonResult[j + 1] - newTonResult[j]) / (newTonTemp[j + m] - newTonTemp[j]);
                    }
                }

                // Uses the same integer sampling range as fitLagrange.
                for (int i = 1; i < (pointList[Numberdata - 1].X + 1); i++)
                {
                    float currNewton = i, offset = newTonResult[0];
                    for (int j = 1; j <= Numberdata - 1; j++)
                    {
                        // Evaluates the Newton form built backward from the last node, by Horner's
                        // scheme. At x=4 with 1, 5, 9 it gives 1*(4−2)+5=7, then 7*(4−3)+9=16.
                        offset = offset * (currNewton - newTonTemp[j]) + newTonResult[j];
                    }
                    this.Xs.Add(currNewton);
                    this.Ys.Add(offset);
                }
            }
            return this.Ys;
        }

        /// <summary>
        /// Interpolate using cubic spline
        /// </summary>
        /// <param name="pointList"></param>
        /// <returns></returns>
        public List<float> fitCubicSpline(List<PointF> pointList)
        {
            this.OpList = new List<Operators>();
            this.Xs = new List<float>();
            this.Ys = new List<float>();

            int Numberdata = pointList.Count;//data count
            float[] Cubic_Lagrange_Y = new float[Numberdata];
            float[] Cubic_Lagrange_X = new float[Numberdata];
            for (int i = 0; i < Numberdata; i++)
            {
                Cubic_Lagrange_X[i] = pointList[i].X;
                Cubic_Lagrange_Y[i] = pointList[i].Y;
            }

            // With exactly two points, m stays all zero and the output is linear.
            if (Numberdata > 1)//如果只有一個點,則無法輸出結果
            {
                // m holds second derivatives at the knots; its ends stay 0 from array
                // initialization, which makes the spline natural.
                float[] m = new float[Numberdata];
                float[] h = new float[Numberdata];

                for (int k = 0; k <= Numberdata - 2; k++)
                {
                    h[k] = Cubic_Lagrange_X[k + 1] - Cubic_Lagrange_X[k];
                }
                // The last entry of 1 makes the final pass of the output loop emit exactly one
                // sample, the last point itself.
                h[Numberdata - 1] = 1;//B.C. constraint added

                if (Numberdata > 2)
                {
                    float[] sub = new float[Numberdata - 1];
                    float[] diag = new float[Numberdata - 1];
                    float[] sup = new float[Numberdata - 1];

                    // Builds rows 1..n-2 of the system for the interior second derivatives; index
                    // 0 of these arrays is never read. For (0,0),(2,2),(4,0): diag is 4/3, sup and
                    // sub are 2/3, and the right side is −2.
                    for (int k = 1; k <= Numberdata - 2; k++)
                    {
                        diag[k] = (h[k - 1] + h[k]) / 3.0F;
                        sup[k] = h[k] / 6.0F;
                        sub[k] = h[k - 1] / 6.0F;
                        m[k] = (Cubic_Lagrange_Y[k + 1] - Cubic_Lagrange_Y[k]) / h[k] - (Cubic_Lagrange_Y[k] - Cubic_Lagrange_Y[k - 1]) / h[k - 1];
                    }

                    // Replaces m[1..n-2] with the solution, which gives m[1] = −1.5 in the
                    // example.
                    solveTridiag(sub, diag, sup, ref m, Numberdata - 2);
                }

                for (int k = 1; k <= Numberdata; k++)
                {
                    // Emits floor(h) samples per segment at offsets 0, 1, ...; the segment's right
                    // end comes from the next segment. A zero or negative spacing emits nothing.
                    for (int i = 1; i <= h[k - 1]; i++)
                    {
                        float x1 = i - 1;
                        float x2 = h[k - 1] - x1;

                        float cubic;
                        // The final pass has no m[k], so it keeps only the left-knot term; with
                        // x1=0 and h=1 this reduces to the last y.
                        if (k == Numberdata)
                        {
                            cubic = (-m[k - 1] / 6.0F * (x2 + h[k - 1]) * x1 + Cubic_Lagrange_Y[k - 1]) * x2 / h[k - 1];
                        }
                        else
                        {
                            // Spline formula written with x1 and x2 as the distances to the left
                            // and right knots. In the example at x=1 it gives (0.75+2)*1/2 =
                            // 1.375.
                            cubic = ((-m[k - 1] / 6.0F * (x2 + h[k - 1]) * x1 + Cubic_Lagrange_Y[k - 1]) * x2 +
                                (-m[k] / 6.0F * (x1 + h[k - 1]) * x2 + Cubic_Lagrange_Y[k]) * x1) / h[k - 1];
                        }

                        float xe = Cubic_Lagrange_X[k - 1] + x1;
                        this.Xs.Add(xe);
                        this.Ys.Add(cubic);
                    }
                }
            }

            return this.Ys;
        }

        /// <summary>
        /// Solves a system of tridiagonal equations.
        /// </summary>
        private void solveTridiag(float[] sub, float[] diag, float[] sup, ref float[] b, int n)
        {
            int k;

            // Forward elimination over the 1-based rows 1..n turns sub into multipliers and
            // updates diag and b in place, so the caller's arrays change.
            for (k = 2; k <= n; k++)
            {
                sub[k] = sub[k] / diag[k - 1];
                diag[k] = diag[k] - sub[k] * sup[k - 1];
                b[k] = b[k] - sub[k] * b[k - 1];
            }
            b[n] = b[n] / diag[n];
            // Back substitution leaves the solution in b[1..n].
            for (k = n - 1; k >= 1; k--)
            {
                b[k] = (b[k] - sup[k] * b[k + 1]) / diag[k];
            }
        }

        List<PointF> points = new List<PointF>();
        List<PointF> intersectedPoints = new List<PointF>();
    }
}
