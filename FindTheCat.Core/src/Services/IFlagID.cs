/*
 * Service contract exposing a settable list of integers, indexed by FlagImageValueConverter.
 */
using System.Collections.Generic;

namespace FindTheCat.Core.Services
{
    public interface IFlagID
    {
        List<int> FlagList { get; set; }
    }
}
