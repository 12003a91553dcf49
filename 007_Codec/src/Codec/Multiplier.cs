/*
 * Keeps an integer Factor, starting at 1, and combines it with another instance in three ways.
 * Depending on a Factor test, each method either hands the other object to ႰႠ or multiplies Factor
 * by what ႰႭ returns. ToString builds a BigNumber from the instance and its Factor and passes it
 * through ObjectCaster.Ⴃ. The nested State only groups fields.
 */
using System;
using Codec;
namespace Codec;

// Multiplier.
internal sealed class Multiplier : MultiplierBase
{
    #region Fields

    /// <summary>
    /// Starting at 1 sends MultiplyByBase to ႰႠ until something changes Factor.
    /// </summary>
    internal int Factor = 1;

    #endregion Fields

    #region Constructors

    internal Multiplier()
    {
    }

    internal Multiplier(int e)
        : base(e)
    {
    }

    #endregion Constructors

    #region Methods

    //--------------------------------------------------------------------
    // MultiplyBy.
    internal void MultiplyBy(Multiplier e)
    {
        // Factors that differ go to ႰႠ; equal ones scale Factor, so both at 3 with ႰႭ returning 2
        // gives 6.
        if (this.Factor != e.Factor)
        {
            ႰႠ(e);
        }
        else
            this.Factor *= ႰႭ(e);
    }
    //--------------------------------------------------------------------
    // MultiplyByBase.
    internal void MultiplyByBase(MultiplierBase e)
    {
        // Only this instance's Factor is tested, so the argument's value never picks the branch.
        if (this.Factor == 1)
        {
            ႰႠ(e);
        }
        else
            this.Factor *= ႰႭ(e);
    }
    //--------------------------------------------------------------------
    // MultiplyAll.
    internal void MultiplyAll(Multiplier e)
    {
        // Same branching as MultiplyBy with the test inverted, so both methods behave alike.
        if (this.Factor == e.Factor)
        {
            this.Factor *= ႰႭ(e);
        }
        else
            ႰႠ(e);
    }
    //--------------------------------------------------------------------
    // ToString.
    public override String ToString()
    {
        // A non-null result that isn't a String makes this cast throw InvalidCastException.
        return (String)ObjectCaster.Ⴃ<Object>(new BigNumber(this, this.Factor), 753, 659);
    }
    //--------------------------------------------------------------------

    #endregion Methods

    #region Nested Types

    // State.
    internal sealed class State
    {
        #region Fields

        /// <summary>
        /// Nothing in this file reads or writes these fields.
        /// </summary>
        internal SyslogReceiver Owner;
        internal int Count;
        internal bool IsActive;
        internal int Index;
        internal String Label;
        internal int Capacity;
        internal String[] Names;
        internal EventHandler Changed;

        #endregion Fields
    }

    #endregion Nested Types
}
