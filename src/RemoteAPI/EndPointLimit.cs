/*
 * Optional inclusive bounds on the number of elements an endpoint accepts; a missing bound means
 * no limit on that side.
 */
using PELSANIA.RALSAVEL.RD.WPVAT.API.RemoteAPI.Interfaces;
using System;

namespace PELSANIA.RALSAVEL.RD.WPVAT.API.RemoteAPI
{
    class EndPointLimit : IEndPointLimit
    {
        public Int32? MinNumberOfElements { get; }
        public Int32? MaxNumberOfElements { get; }

        public EndPointLimit()
        {
        }

        public EndPointLimit(int min)
        {
            MinNumberOfElements = min;
        }

        public EndPointLimit(int min, int max)
        {
            MinNumberOfElements = min;
            MaxNumberOfElements = max;
        }

        /// <summary>
        /// Example with bounds 1 to 20: a count of 0 gives false, 1 and 20 give true, and 21 gives
        /// false. With no bounds, every count passes.
        /// </summary>
        public Boolean IsInRange(Int32 count)
        {
            if (MinNumberOfElements.HasValue && !(count >= MinNumberOfElements))
                return false;

            if (MaxNumberOfElements.HasValue)
                return count <= MaxNumberOfElements;

            return true;
        }

        public Boolean ExactlyExpected(Int32 count)
        {
            // This is true only when both bounds are set and equal to count, for example bounds 5
            // to 5 with count 5. A single min bound never matches.
            if (MinNumberOfElements != null
                && MaxNumberOfElements != null
                && MinNumberOfElements == count
                && MaxNumberOfElements == count)
                return true;

            return false;
        }

        public override String ToString()
        {
            return $"od {(MinNumberOfElements.HasValue ? $"{MinNumberOfElements}" : "(bez ograniczeń)")},do {(MaxNumberOfElements.HasValue ? $"{MaxNumberOfElements}" : "(bez ograniczeń)")}";
        }
    }
}
