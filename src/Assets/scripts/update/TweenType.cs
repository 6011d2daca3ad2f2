/*
 * Names four tween curves, numbered 1 to 4.
 */
namespace update
{
  public enum TweenType
  {
    SMOOTH_STEP = 1,
    SMOOTHER_STEP = 2,
    DECELERATE = 3,
    ACCELERATE = 4
  }
}
