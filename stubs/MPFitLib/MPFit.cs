// Stand-in for the MPFit least-squares library (MPFitLib, not served by NuGet), written for WT20 with the members
// its code calls: MPFit.Solve, the user function mp_func, mp_result. The fit itself is the Levenberg-Marquardt
// minimizer of MathNet.Numerics.
using System;
using System.Collections.Generic;
using System.Linq;
using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.Optimization;

namespace MPFitLib
{
	/// <summary> user function: fills dy[0..m-1] with the weighted residuals (y - model)/ey at the parameters p;
	/// dvec (derivatives) is passed null, the Jacobian is found numerically; vars is the caller's data;
	/// a negative return value stops the fit </summary>
	public delegate int mp_func(double[] p, double[] dy, IList<double>[] dvec, object vars);

	/// <summary> settings of one parameter; the callers pass none (null): every parameter is free and unbounded </summary>
	public class mp_par
	{
	}

	/// <summary> settings of the fit; the callers pass none (null): the minimizer's own tolerances apply </summary>
	public class mp_config
	{
	}

	/// <summary> outcome of a fit </summary>
	public class mp_result
	{
		public double bestnorm;     // chi² = sum of the squared residuals at the result
		public int nfunc;           // number of residuals
		public int npar;            // number of parameters
		public int nfree;           // number of free parameters
		public int npegged;         // number of parameters held at a bound
		public int niter;           // iterations of the minimizer
		public int nfev;            // calls of the user function
		public double[] xerror;     // 1-sigma errors of the parameters, from the covariance (J'J)^-1

		public mp_result(int npar)
		{
			xerror = new double[npar];
		}
	}

	public static class MPFit
	{
		const int ok_chi = 1, ok_par = 2, err_input = 0, max_iter = 5;

		class user_stop : Exception
		{
			public readonly int status;
			public user_stop(int status) { this.status = status; }
		}

		/// <summary> least-squares fit of the npar parameters p (start values in, result out) to the m residuals of func.
		/// Returns 1 (converged on chi²/gradient), 2 (converged on the parameter step), 5 (iteration limit reached),
		/// 0 (fewer residuals than parameters or non-finite values; p unchanged) or the negative status of func. </summary>
		public static int Solve(mp_func func, int m, int npar, double[] p, mp_par[] pars, mp_config config, object vars, ref mp_result result)
		{
			if (m < npar)
				return err_input;
			int nfev = 0;
			var dy = new double[m];
			Func<Vector<double>, Vector<double>> residuals = pv => {
				nfev++;
				int st = func(pv.ToArray(), dy, null, vars);
				if (st < 0)
					throw new user_stop(st);
				return Vector<double>.Build.DenseOfArray(dy);
			};
			// MathNet fits a model f(p, x) to observed y; with y = 0 and f = -residuals its residual y - f is the user's dy
			var model = ObjectiveFunction.NonlinearModel((pv, x) => -residuals(pv), Vector<double>.Build.Dense(m, i => i), Vector<double>.Build.Dense(m));
			NonlinearMinimizationResult fit;
			try
			{
				fit = new LevenbergMarquardtMinimizer().FindMinimum(model, Vector<double>.Build.DenseOfArray(p.Take(npar).ToArray()));
			}
			catch (user_stop e)
			{
				return e.status;
			}
			if (fit.ReasonForExit == ExitCondition.InvalidValues)
				return err_input;
			var best = fit.MinimizingPoint;
			var chi = residuals(best);
			var covar = fit.ModelInfoAtMinimum.Hessian.Inverse();
			for (int i = 0; i < npar; i++)
			{
				p[i] = best[i];
				result.xerror[i] = Math.Sqrt(covar[i, i]);
			}
			result.bestnorm = chi.DotProduct(chi);
			result.nfunc = m;
			result.npar = npar;
			result.nfree = npar;
			result.npegged = 0;
			result.niter = Math.Max(0, fit.Iterations);   // MathNet counts -1 when the start values are the minimum already
			result.nfev = nfev;
			return fit.ReasonForExit == ExitCondition.ExceedIterations ? max_iter : fit.ReasonForExit == ExitCondition.RelativePoints ? ok_par : ok_chi;
		}
	}
}
