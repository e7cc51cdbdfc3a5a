/*
 * Builds a POSIX time zone string for a zone and time, and checks a POSIX string's identifier.
 */
using System;

namespace Common.System
{
    public interface IPosixTimeConverter
    {
        string CreatePosixString(TimeZoneInfo timeZoneInfo, DateTime time);

        bool HasCorrectId(string posixValue);
    }
}
