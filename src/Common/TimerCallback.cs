/*
 * Defines a callback that takes one untyped state object and returns nothing.
 */
namespace Brilavel.EsuControl.Core.Common
{
  public delegate void TimerCallback(object state);
}
