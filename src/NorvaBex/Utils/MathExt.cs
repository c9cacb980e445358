/*
 * Float division and multiplication that return the plain result unless it is NaN, then choose a
 * fallback by comparing two weights. The two-argument overloads pass equal zero weights, so they
 * reach the tie branch.
 */
using UnityEngine;

namespace NorvaBex.Utils {
  public static class MathExt {
    public static float SafeDiv(float first, float second) {
      return SafeDiv(first, second, 0f, 0f);
    }

    public static float SafeDiv(float first, float second, float firstWeight, float secondWeight) {
      // 0/0 gives NaN, but 1/0 gives infinity, which is returned unchanged.
      if (!float.IsNaN(first/second)) {
        return first/second;
      } else {
        if (firstWeight > secondWeight) {
          return first*Mathf.Sign(second);
        } else if (firstWeight < secondWeight) {
          return 1/second;
        } else {
          // On a tie, 0/0 yields Mathf.Sign(0), which is 1.
          return Mathf.Sign(first*second);
        }
      }
    }

    public static float SafeMul(float first, float second) {
      return SafeMul(first, second, 0f, 0f);
    }

    public static float SafeMul(this float first, float second, float firstWeight, float secondWeight) {
      if (!float.IsNaN(first*second)) {
        return first*second;
      } else {
        if (firstWeight > secondWeight) {
          return first;
        } else if (firstWeight < secondWeight) {
          return second;
        } else {
          return Mathf.Sign(first+second);
        }
      }
    }
  }
}
