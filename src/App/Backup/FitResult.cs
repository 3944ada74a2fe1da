using MathNet.Numerics.LinearAlgebra;

namespace App.Backup
{
    /// <summary>
    /// Outcome of a fit or a file load: a success flag, the message for the user and, for the
    /// numeric solvers, the solution they reached.
    /// </summary>
    public class FitResult
    {
        private bool success;
        private string message = "";
        private Vector<double> solution;

        public FitResult(bool ok, string message, Vector<double> solution = null)
        {
            success = ok;
            this.message = message;
            this.solution = solution;
        }

        public bool IsSuccess()
        {
            return success;
        }

        public string Message()
        {
            return message;
        }
    }
}
