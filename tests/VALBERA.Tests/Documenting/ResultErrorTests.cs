using System;
using System.Collections.Generic;
using SelreFen.Application.Core;
using VALBERA.Documenting.Base;
using VALBERA.Documenting.Common;
using VALBERA.Documenting.Error;
using VALBERA.Documenting.Instruments;
using VALBERA.Module.Common;
using VALBERA.Module.Functions;
using Xunit;

namespace VALBERA.Tests.Documenting
{
    public class ResultErrorTests
    {
        private static SignalIsolator Isolator(ErrorCalType calType)
        {
            TRange input = new TRange("", 5, 3, 4, 20, ElectricUnit.mA);
            TRange output = new TRange("", 5, 2, 0, 100, PressureUnit.kPa);
            TError error = new TError(calType, new SegmentError(ErrorType.RELATIVETOSPAN, new SegmentInfo(4, 20, ElectricUnit.mA),
                new SpanErrorTolerance(new TValue(0.25, 2))));
            return new SignalIsolator("", "", "", "", "", "", "", CreationFlag.Local, input, output,
                new TStandardXferFunction(XferFunType.Linear, input, output), error, null, Guid.Empty, 0, null);
        }

        private static TResultProcessPoint Point(double input, params double[] outputs)
        {
            List<TValue> outs = new List<TValue>();
            foreach (double o in outputs)
                outs.Add(new TValue(o, 2));
            return new TResultProcessPoint(0, new TValue(input, 3), ProcessDirection.UP,
                new List<TValue> { new TValue(input, 3) }, outs, null);
        }

        [Fact]
        public void APointsErrorIsTheMeanOutputAgainstTheTransferFunctionWithinItsSegmentsTolerance()
        {
            SignalIsolator output = Isolator(ErrorCalType.Output);
            ErrorResult edge = Point(12, 50.2, 50.3).GetErrorResult(output);
            Assert.Equal(0.25, edge.AbsoluteError.Value, 6);
            Assert.Equal(0.25, edge.RealError.Value, 6);
            Assert.Equal("%", edge.RealErrorUnit.Name);
            Assert.False(edge.IsOver);
            Assert.True(Point(12, 49.6).GetErrorResult(output).IsOver);

            ErrorResult onInput = Point(12, 50.25).GetErrorResult(Isolator(ErrorCalType.Input));
            Assert.Equal(0.04, onInput.AbsoluteError.Value, 6);
            Assert.Equal(1, onInput.ErrorDeviation, 6);
        }

        [Fact]
        public void AResultIsJudgedByItsLargestErrorHysteresisAndZeroAndSpanErrors()
        {
            SignalIsolator uut = Isolator(ErrorCalType.Output);
            TResultProcessPointList list = new TResultProcessPointList();
            double[,] readings = { { 4, 0.1 }, { 12, 50.2 }, { 20, 100.0 } };
            double[,] down = { { 20, 100.1 }, { 12, 50.0 }, { 4, 0.0 } };
            for (int i = 0; i < 3; i++)
                list.AddPoint(Point(readings[i, 0], readings[i, 1]));
            for (int i = 0; i < 3; i++)
            {
                list.AddPoint(new TResultProcessPoint(0, new TValue(down[i, 0], 3), ProcessDirection.DOWN,
                    new List<TValue> { new TValue(down[i, 0], 3) }, new List<TValue> { new TValue(down[i, 1], 2) }, null));
            }

            Assert.Equal(0.2, TErrorCalculation.CalculateMaxError(uut, list).RealError.Value, 6);
            ErrorResult hysteresis = TErrorCalculation.CalcMaxHysteresis(uut, list);
            Assert.Equal(0.2, hysteresis.AbsoluteError.Value, 6);
            Assert.False(hysteresis.IsOver);
            ErrorResult[] zeroSpan = TErrorCalculation.CalcZeroSpanError(uut, list);
            Assert.Equal(0.1, zeroSpan[0].AbsoluteError.Value, 6);
            Assert.Equal(-0.1, zeroSpan[1].AbsoluteError.Value, 6);
        }

        [Fact]
        public void AScaledLoopDisplayerIsJudgedOnItsInputMappedOntoTheScale()
        {
            TRange input = new TRange("", 5, 3, 4, 20, ElectricUnit.mA);
            ScaleConfig scale = new ScaleConfig(true, XferFunType.Linear, input, new TRange("", 5, 2, 0, 100, PressureUnit.kPa));
            LoopDisplayer displayer = new LoopDisplayer("", "", "", "", "", "", "", CreationFlag.Local, input,
                Isolator(ErrorCalType.Output).TError, null, Guid.Empty, 0, null, scale);
            Assert.Equal(0.2, Point(12, 50.2).GetErrorResult(displayer).AbsoluteError.Value, 6);
        }
    }
}
