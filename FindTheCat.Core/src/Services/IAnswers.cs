/*
 * Service contract exposing a settable list of every answer string.
 */
using System;
using System.Collections.Generic;

namespace FindTheCat.Core.Services
{
    public interface IAnswers
    {
        List<String> AllAnswers { get; set; }
    }
}
