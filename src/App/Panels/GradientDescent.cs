/*
 * Minimizes a caller-supplied objective by fixed-step gradient descent, clamping each coordinate
 * into optional per-coordinate bounds after every step. The properties are set before Minimize is
 * called. Minimize stores its final point in Solution and wraps it in a FitResult. No convergence
 * test is made, so the loop always runs MaxIterations steps.
 */
using System;
using System.Linq;
using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.LinearAlgebra.Double;
namespace App.Panels
{
    internal class GradientDescent
    {
        private double stepSize = 0.001;              // 学习率
        private int maxIterations = 100;                   // 最大迭代次数
        private Vector<double> lowerBound;   // 变量下界
        private Vector<double> upperBound;   // 变量上界
        private Vector<double> solution = DenseVector.OfArray(new double[]{}); // 当前解
        
        public double StepSize { get => stepSize; set => stepSize = value; }
        public int MaxIterations { get => maxIterations; set => maxIterations = value; }
        public Vector<double> LowerBound { get => lowerBound; set => lowerBound = value; }
        public Vector<double> UpperBound { get => upperBound; set => upperBound = value; }
        public Vector<double> Solution => solution;

        /// <summary>
        /// 构造函数，设置学习率和最大迭代次数
        /// </summary>
        public GradientDescent(double stepSize = 0.001, int maxIterations = 1000)
        {
            // The constructor defaults replace the field initializers, so a default-constructed
            // instance runs 1000 iterations rather than 100.
            StepSize = stepSize;
            MaxIterations = maxIterations;
        }

        /// <summary>
        /// 执行梯度下降优化
        /// </summary>
        /// <param name="objective">目标函数，返回损失值和梯度向量</param>
        /// <param name="initialGuess">初始猜测值</param>
        /// <returns>优化结果</returns>
        public App.Backup.FitResult Minimize(Func<Vector<double>, Tuple<double, Vector<double>>> objective, Vector<double> initialGuess)
        {
            int iteration = 0;
            Vector<double>   current = initialGuess;
            int count = current.Count;
            
            while (iteration < MaxIterations)
            {
                // 计算目标函数值和梯度
                Tuple<double, Vector<double>> evaluation = objective(current);
                Vector<double> gradient = evaluation.Item2;

                // 更新参数
                current -= gradient.Multiply(StepSize);

                // 应用边界约束
                if (LowerBound != null)
                {
                    for (int i = 0; i < count; i++)
                        current[i] = Math.Max(current[i], LowerBound[i]);
                }
                // Upper clamping runs after lower clamping, so where a lower bound exceeds the
                // upper one the upper bound wins. Each bound vector needs at least count entries.
                if (UpperBound != null)
                {
                    for (int i = 0; i < count; i++)
                        current[i] = Math.Min(current[i], UpperBound[i]);
                }
                
                iteration++;
            }
            // With MaxIterations zero or less the loop is skipped and Solution is the caller's
            // initialGuess itself.
            solution = current;
            return new App.Backup.FitResult(true, Support.Strings.diu(), solution);
        }
    }
}
