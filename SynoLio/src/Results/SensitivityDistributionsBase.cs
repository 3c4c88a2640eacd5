/*
 * Defines the distributions a sensitivity run samples parameter values from. Each one keeps its
 * settings in a six-slot Params array: slot 0 is Min, slot 1 is Max, and each subclass maps its
 * named properties onto slots 2 to 4. The one-argument GetValue hands Params to the subclass's
 * GetValue, which reads the slots it needs and draws from the VentityRandomServer. GetDistribution
 * turns a type value into a fresh instance, Clone copies Params into a new object of the same
 * class, and Equals compares the type and each slot.
 */
using System;
using System.ComponentModel;
using System.Linq;

namespace SynoLio.Results
{
  /// <summary>
  /// Subclasses supply the Type, the draw, Clone and the readable label, and inherit Min, Max,
  /// Params and equality.
  /// </summary>
  public abstract class SensitivityDistributionBase : ISensitivityDistribution, ICloneable
  {
    /// <summary>
    /// Hidden from property grids, as Params is. Equals relies on it to tell apart classes that
    /// share a Params layout.
    /// </summary>
    [Browsable(false)]
    public abstract SensitivityDistributionType Type { get; }
    /// <summary>
    /// Takes the parameter array as an argument instead of reading Params, so a caller can sample
    /// with a different set of slots than the ones stored on the instance.
    /// </summary>
    public abstract double GetValue(double[] p, VentityRandomServer sensitivityRandomServer);
    /// <summary>
    /// Clone this distribution.
    /// </summary>
    /// <returns>A copy of the distribution.</returns>
    public abstract object Clone();
    /// <summary>
    /// A readable description of a distribution.
    /// </summary>
    /// <returns>"Normal (Min, Max, Mean, Std)" etc.</returns>
    public abstract override string ToString();
    /// <summary>
    /// Minimum sampled value.
    /// </summary>
    /// <value>Minimum sampled value.</value>
    public double Min {
      // Min and Max are slots 0 and 1 of the same array the subclasses read, so setting them
      // changes what the next GetValue sees.
      get => Params[0];
      set => Params[0] = value;
    }
    /// <summary>
    /// Maximum sampled value.
    /// </summary>
    /// <value>Maximum sampled value.</value>
    public double Max {
      get => Params[1];
      set => Params[1] = value;
    }

    /// <summary>
    /// Returns a float value sampled from the distribution.
    /// </summary>
    /// <param name="sensitivityRandomServer"></param>
    /// <returns>A double value.</returns>
    public double GetValue(VentityRandomServer sensitivityRandomServer)
    {
      {
        return GetValue(Params, sensitivityRandomServer);
      }
    }

    /// <summary>
    /// A new instance has six slots, all 0 until set. Subclass properties index up to slot 4, so
    /// any array assigned here needs at least five entries.
    /// </summary>
    [Browsable(false)]
    public double[] Params { get; set;  } = new double[6];

    /// <inheritdoc />
    public override bool Equals(object obj)
    {
      {
        // Null, an object outside this hierarchy, or a different Type is unequal. A Vector and a
        // Factorial with identical slots therefore differ.
        if (!(obj is SensitivityDistributionBase other) || other.Type != Type)
        { return false; }
        // Equal only when no slot differs by more than double.Epsilon. other.Params is indexed by
        // this array's positions, so both arrays are expected to have the same length.
        return !Params.Where((t, i) => Math.Abs(other.Params[i] - Params[i]) > double.Epsilon).Any();
      }
    }
    /// <summary>
    /// Gets the distribution logic for a specific distribution type
    /// </summary>
    /// <param name="type">The distribution type.</param>
    /// <returns><see cref="SensitivityDistributionBase"/> Distribution object.</returns>
    public static ISensitivityDistribution GetDistribution(SensitivityDistributionType type)
    {
      {
        // Each call builds a new instance with default slots: Uniform starts with Max 1, and the
        // others start with every slot at 0. A type not listed yields null.
        switch (type)
        {
          case SensitivityDistributionType.Binomial:
            return new SensitivityDistributionBinomial();
          case SensitivityDistributionType.NegativeBinomial:
            return new SensitivityDistributionNegativeBinomial();
          case SensitivityDistributionType.Normal:
            return new SensitivityDistributionNormal();
          case SensitivityDistributionType.Uniform:
            return new SensitivityDistributionUniform();
          case SensitivityDistributionType.Exponential:
            return new SensitivityDistributionExponential();
          case SensitivityDistributionType.Poisson:
            return new SensitivityDistributionPoisson();
          case SensitivityDistributionType.Gamma:
            return new SensitivityDistributionGamma();
          case SensitivityDistributionType.Beta:
            return new SensitivityDistributionBeta();
          case SensitivityDistributionType.Triangular:
            return new SensitivityDistributionTriangular();
          case SensitivityDistributionType.Weibull:
            return new SensitivityDistributionWeibull();
          case SensitivityDistributionType.Vector:
            return new SensitivityDistributionVector();
          case SensitivityDistributionType.Factorial:
            return new SensitivityDistributionFactorial();
          default:
            return null;
        }
      }
    }

  }
  public class SensitivityDistributionVector : SensitivityDistributionBase
  {
    /// <summary>
    /// Counts calls since the last wrap. Each instance keeps its own position, and a clone starts
    /// again at step 0.
    /// </summary>
    private int _currIndex;
    public override SensitivityDistributionType Type => SensitivityDistributionType.Vector;

    public override double GetValue(double[] p, VentityRandomServer sensitivityRandomServer)
    {
      {
        var min = p[0];
        var max = p[1];
        // For example, with min 0, Increment 0.5 and max 1, successive calls return 0, 0.5, 1 and
        // then 0, 0.5 again.
        var ret = min + p[2] * _currIndex++;
        // Because of the strict comparison, max itself is returned when a step lands exactly on
        // it. With Increment 0 and min not above max, every call returns min.
        if (ret > max)
        {
          // Once a step passes max, it returns min and the counter goes on from the step after it.
          ret = min;
          _currIndex = 1;
        }
        return ret;
      }
    }

    public override object Clone()
    {
      return new SensitivityDistributionVector
      {
        Params = Params.ToArray(),
      };
    }

    /// <summary>
    /// Slot 2, the step added on each successive call.
    /// </summary>
    public double Increment {
      get => Params[2];
      set => Params[2] = value;
    }

    /// <inheritdoc />
    public override string ToString()
    {
      return "Vector (" + Min + ", " + Increment + ", " + Max + ")"; }
  }

  /// <summary>
  /// The grid min, min + Increment, ... up to max that a factorial sensitivity run steps through.
  /// </summary>
  public class SensitivityDistributionFactorial : SensitivityDistributionVector
  {
    /// <summary>
    /// Uses the inherited Vector stepping unchanged; only the Type, the cloned class and the label
    /// differ.
    /// </summary>
    public override SensitivityDistributionType Type => SensitivityDistributionType.Factorial;

    public override object Clone()
    {
      return new SensitivityDistributionFactorial
      {
        Params = Params.ToArray(),
      };
    }

    /// <inheritdoc />
    public override string ToString()
    {
      return "Factorial (" + Min + ", " + Increment + ", " + Max + ")"; }
  }

  public class SensitivityDistributionWeibull : SensitivityDistributionBase
  {
    public override SensitivityDistributionType Type => SensitivityDistributionType.Weibull;

    public override double GetValue(double[] p, VentityRandomServer sensitivityRandomServer)
    {
      {
        // Shape is read from slot 2 and scale from slot 3. Min and Max are not applied to this
        // draw.
        var shape = p[2];
        var scale = p[3];
        return sensitivityRandomServer.Random_Weibull(shape, scale);
      }
    }

    public override object Clone()
    {
      return new SensitivityDistributionWeibull
      {
        Params = Params.ToArray(),
      };
    }

    public double Shape {
      get => Params[2];
      set => Params[2] = value;
    }

    public double Scale {
      get => Params[3];
      set => Params[3] = value;
    }

    /// <inheritdoc />
    public override string ToString()
    {
      return "Weibull (" + Min + ", " + Max + ", " + Shape + ", " + Scale + ")"; }
  }

  public class SensitivityDistributionBeta : SensitivityDistributionBase
  {
    public override SensitivityDistributionType Type => SensitivityDistributionType.Beta;

    public override double GetValue(double[] p, VentityRandomServer sensitivityRandomServer)
    {
      {
        // Alpha is read from slot 2 and beta from slot 3. As with the other random draws apart
        // from Uniform and Normal, the result is not limited to Min and Max.
        var alpha = p[2];
        var beta = p[3];
        return sensitivityRandomServer.Random_Beta(alpha, beta);
      }
    }

    public override object Clone()
    {
      return new SensitivityDistributionBeta
      {
        Params = Params.ToArray(),
      };
    }

    public double Alpha {
      get => Params[2];
      set => Params[2] = value;
    }

    public double Beta {
      get => Params[3];
      set => Params[3] = value;
    }

    /// <inheritdoc />
    public override string ToString()
    {
      return "Beta (" + Min + ", " + Max + ", " + Alpha + ", " + Beta + ")"; }
  }
  public class SensitivityDistributionTriangular : SensitivityDistributionBase
  {
    public override SensitivityDistributionType Type => SensitivityDistributionType.Triangular;

    public override double GetValue(double[] p, VentityRandomServer sensitivityRandomServer)
    {
      {
        // Lower, upper and peak come from slots 2, 3 and 4; this is the only distribution that
        // reads slot 4. ToString shows these three rather than Min and Max.
        var l = p[2];
        var u = p[3];
        var m = p[4];
        return sensitivityRandomServer.Random_Triangular(l, u, m);
      }
    }

    public override object Clone()
    {
      return new SensitivityDistributionTriangular
      {
        Params = Params.ToArray(),
      };
    }

    public double Lower {
      get => Params[2];
      set => Params[2] = value;
    }

    public double Upper {
      get => Params[3];
      set => Params[3] = value;
    }

    public double Peak {
      get => Params[4];
      set => Params[4] = value;
    }

    /// <inheritdoc />
    public override string ToString() { return "Triangular (" + Lower + ", " + Upper + ", " + Peak + ")"; }
  }
  public class SensitivityDistributionPoisson : SensitivityDistributionBase
  {
    public override SensitivityDistributionType Type => SensitivityDistributionType.Poisson;

    public override double GetValue(double[] p, VentityRandomServer sensitivityRandomServer)
    {
      {
        // Lambda is read from slot 2; ToString lists it between Min and Max.
        var lambda = p[2];
        return sensitivityRandomServer.Random_Poisson(lambda);
      }
    }

    public override object Clone()
    {
      return new SensitivityDistributionPoisson
      {
        Params = Params.ToArray(),
      };
    }

    public double Lambda {
      get => Params[2];
      set => Params[2] = value;
    }

    /// <inheritdoc />
    public override string ToString() { return "Poisson (" + Min + ", " + Lambda + ", " + Max + ")"; }
  }
  public class SensitivityDistributionNegativeBinomial : SensitivityDistributionBase
  {
    public override SensitivityDistributionType Type => SensitivityDistributionType.NegativeBinomial;

    public override double GetValue(double[] p, VentityRandomServer sensitivityRandomServer)
    {
      {
        // Probability is read from slot 2 and the trial count from slot 3. The count is passed on
        // as a double, whereas Binomial casts it to int.
        var probability = p[2];
        var trials = p[3];
        return sensitivityRandomServer.Random_NegativeBinomial(probability, trials);
      }
    }

    public override object Clone()
    {
      return new SensitivityDistributionNegativeBinomial
      {
        Params = Params.ToArray(),
      };
    }

    public double Probability {
      get => Params[2];
      set => Params[2] = value;
    }

    public double Trials {
      get => Params[3];
      set => Params[3] = value;
    }

    /// <inheritdoc />
    public override string ToString()
    {
      return "Negative Binomial (" + Min + ", " + Max + ", " + Probability + ", " + Trials + ")";
    }
  }
  public class SensitivityDistributionExponential : SensitivityDistributionBase
  {
    public override SensitivityDistributionType Type => SensitivityDistributionType.Exponential;

    public override double GetValue(double[] p, VentityRandomServer sensitivityRandomServer)
    {
      {
        // Rate is read from slot 2, the same slot the Rate property maps to.
        var rate = p[2];
        return sensitivityRandomServer.Random_Exponential(rate);
      }
    }

    public double Rate {
      get => Params[2];
      set => Params[2] = value;
    }

    public override object Clone()
    {
      return new SensitivityDistributionExponential
      {
        Params = Params.ToArray(),
      };
    }

    /// <inheritdoc />
    public override string ToString() { return "Exponential (" + Min + ", " + Rate + ", " + Max + ")"; }
  }
  public class SensitivityDistributionGamma : SensitivityDistributionBase
  {
    public override object Clone()
    {
      return new SensitivityDistributionGamma
      {
        Params = Params.ToArray(),
      };
    }

    public override SensitivityDistributionType Type => SensitivityDistributionType.Gamma;

    public override double GetValue(double[] p, VentityRandomServer sensitivityRandomServer)
    {
      {
        // Shape is read from slot 2 and rate from slot 3.
        var shape = p[2];
        var rate = p[3];
        return sensitivityRandomServer.Random_Gamma(shape, rate);
      }
    }

    public double Shape {
      get => Params[2];
      set => Params[2] = value;
    }

    public double Rate {
      get => Params[3];
      set => Params[3] = value;
    }

    /// <inheritdoc />
    public override string ToString() { return "Gamma (" + Min + ", " + Max + ", " + Shape + ", " + Rate + ")"; }
  }
  public class SensitivityDistributionBinomial : SensitivityDistributionBase
  {
    public override object Clone()
    {
      return new SensitivityDistributionBinomial
      {
        Params = Params.ToArray(),
      };
    }

    public override SensitivityDistributionType Type => SensitivityDistributionType.Binomial;

    public override double GetValue(double[] p, VentityRandomServer sensitivityRandomServer)
    {
      {
        var probability = p[2];
        var trials = p[3];
        // The cast truncates toward zero, so Trials 4.9 passes 4 trials.
        return sensitivityRandomServer.Random_Binomial(probability, (int)trials);
      }
    }

    public double Probability {
      get => Params[2];
      set => Params[2] = value;
    }

    public double Trials {
      get => Params[3];
      set => Params[3] = value;
    }

    /// <inheritdoc />
    public override string ToString()
    {
      return "Binomial (" + Min + ", " + Max + ", " + Probability + ", " + Trials + ")";
    }
  }


  public class SensitivityDistributionUniform : SensitivityDistributionBase
  {
    /// <summary>
    /// Gives a new uniform distribution the range 0 to 1 instead of the single point 0 that
    /// all-zero slots would give.
    /// </summary>
    public SensitivityDistributionUniform() { Params[1] = 1; }

    public override object Clone()
    {
      return new SensitivityDistributionUniform
      {
        Params = Params.ToArray(),
      };
    }

    public override SensitivityDistributionType Type => SensitivityDistributionType.Uniform;

    public override double GetValue(double[] p, VentityRandomServer sensitivityRandomServer)
    {
      {
        var rnd1 = sensitivityRandomServer.NextDouble();
        var dmin = p[0];
        var dmax = p[1];
        // Scales the unit draw into the range. For example, min 2, max 6 and a draw of 0.25 give 2
        // + 0.25 * 4 = 3.
        return dmin + rnd1 * (dmax - dmin);
      }
    }

    /// <inheritdoc />
    public override string ToString() { return "Uniform (" + Min + ", " + Max + ")"; }
  }

  public class SensitivityDistributionNormal : SensitivityDistributionBase
  {
    public override object Clone()
    {
      return new SensitivityDistributionNormal
      {
        Params = Params.ToArray(),
      };
    }

    public override SensitivityDistributionType Type => SensitivityDistributionType.Normal;

    public override double GetValue(double[] p, VentityRandomServer sensitivityRandomServer)
    {
      {
        var min = p[0];
        var max = p[1];
        var mean = p[2];
        var stdev = p[3];

        // Check bad stdev value
        if (stdev < 0.0)
        { return double.NaN; }

        // Sample repeatedly until we find a value between Min and Max. Only try so
        // many times to prevent a hang.
        for (var j = 0; j < 2000; j++)
        {
          double y = sensitivityRandomServer.Random_Normal(mean, stdev);
          // Both ends are inclusive. With Min and Max both 0 and a non-negative standard
          // deviation, every path returns 0: either a draw of exactly 0 or the fallback 0 + rnd1 *
          // 0.
          if (y >= min && y <= max)
          { return y; }
        }

        // If we get here, someone way too good at science has assigned a very incompatible set
        // of distribution parameters. Sampling uniformly between the min/max is next best short of
        // throwing an exception.
        double rnd1 = sensitivityRandomServer.NextDouble();
        return min + rnd1 * (max - min);
      }
    }

    /// <summary>
    /// Mean is slot 2 and standard deviation is slot 3. A negative standard deviation makes
    /// GetValue return NaN before any draw.
    /// </summary>
    public double Mean {
      get => Params[2];
      set => Params[2] = value;
    }

    public double StandardDeviation {
      get => Params[3];
      set => Params[3] = value;
    }

    /// <inheritdoc />
    public override string ToString()
    {
      return "Normal (" + Min + ", " + Max + ", " + Mean + ", " + StandardDeviation + ")";
    }
  }
}
