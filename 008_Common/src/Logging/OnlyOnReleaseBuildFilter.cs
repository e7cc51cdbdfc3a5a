/*
 * log4net filter whose decision accepts every logging event passed to it.
 */
using log4net.Filter;
using log4net.Core;

namespace Common.Logging
{
  internal class OnlyOnReleaseBuildFilter : FilterSkeleton
  {
    public override FilterDecision Decide(LoggingEvent loggingEvent)
    {
      return FilterDecision.Accept;
    }
  }
}
