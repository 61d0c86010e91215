/*
 * Shared helpers. FloatToTime formats a number of seconds as a clock string picked by a format
 * key. LerpTextCoins animates a currency label from one amount to another through a DOTween
 * sequence.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public static class Utilities
{
    public static string FloatToTime(float toConvert, string format)
    {
        // The format string is only a lookup key; any key not listed falls through to "error".
        switch (format)
        {
            case "00.0":
                // Seconds wrap at 60, and tenths come from the fractional part: 3.47 gives 34.7 %
                // 10 = 4.7, floored to 4.
                return string.Format("{0:00}:{1:0}", Mathf.Floor(toConvert) % 60, Mathf.Floor((toConvert * 10) % 10));
            case "#0.0":
                return string.Format("{0:#0}:{1:0}", Mathf.Floor(toConvert) % 60, Mathf.Floor((toConvert * 10) % 10));
            case "00.00":
                return string.Format("{0:00}:{1:00}", Mathf.Floor(toConvert) % 60, Mathf.Floor((toConvert * 100) % 100));
            case "00.000":
                return string.Format("{0:00}:{1:000}", Mathf.Floor(toConvert) % 60, Mathf.Floor((toConvert * 1000) % 1000));
            case "#00.000":
                return string.Format("{0:#00}:{1:000}", Mathf.Floor(toConvert) % 60, Mathf.Floor((toConvert * 1000) % 1000));
            case "#0:00":
                // Minutes are not wrapped: 125.7 gives floor(2.095) = 2 minutes and 125 % 60 = 5
                // seconds. That shows as "2:05" with this key and "02:05" with "#00:00".
                return string.Format("{0:#0}:{1:00}", Mathf.Floor(toConvert / 60), Mathf.Floor(toConvert) % 60);
            case "#00:00":
                return string.Format("{0:#00}:{1:00}", Mathf.Floor(toConvert / 60), Mathf.Floor(toConvert) % 60);
            case "0:00.0":
                return string.Format("{0:0}:{1:00}.{2:0}", Mathf.Floor(toConvert / 60), Mathf.Floor(toConvert) % 60, Mathf.Floor((toConvert * 10) % 10));
            case "#0:00.0":
                return string.Format("{0:#0}:{1:00}.{2:0}", Mathf.Floor(toConvert / 60), Mathf.Floor(toConvert) % 60, Mathf.Floor((toConvert * 10) % 10));
            case "0:00.00":
                return string.Format("{0:0}:{1:00}.{2:00}", Mathf.Floor(toConvert / 60), Mathf.Floor(toConvert) % 60, Mathf.Floor((toConvert * 100) % 100));
            case "#0:00.00":
                return string.Format("{0:#0}:{1:00}.{2:00}", Mathf.Floor(toConvert / 60), Mathf.Floor(toConvert) % 60, Mathf.Floor((toConvert * 100) % 100));
            case "0:00.000":
                return string.Format("{0:0}:{1:00}.{2:000}", Mathf.Floor(toConvert / 60), Mathf.Floor(toConvert) % 60, Mathf.Floor((toConvert * 1000) % 1000));
            case "#0:00.000":
                return string.Format("{0:#0}:{1:00}.{2:000}", Mathf.Floor(toConvert / 60), Mathf.Floor(toConvert) % 60, Mathf.Floor((toConvert * 1000) % 1000));
        }

        return "error";
    }

    public static void LerpTextCoins(Text textLabel, ulong oldValue, ulong newValue, float lerpValue, System.Action callback = null)
    {
        float lerpAmount = 0f;
        // Every step is queued now, spaced by the current frame's unscaled delta. With lerpValue
        // 0.5 and a delta of 0.02, that is about 25 steps, each written one delta after the last.
        var lerp = DOTween.Sequence();

        // lerpAmount runs from 0 to lerpValue and the interpolation factor from 0 to 1. Steps use
        // unscaled time, so the loop also ends while the time scale is zero.
        while (lerpAmount < lerpValue)
        {
            lerpAmount += Time.unscaledDeltaTime;
            // res is declared inside the loop, so each callback captures its own value and not the
            // last one.
            var res = Utilities.lerp(oldValue, newValue, System.Math.Min(lerpAmount / lerpValue, 1f));
            lerp.AppendInterval(Time.unscaledDeltaTime);
            lerp.AppendCallback(delegate
            {
                textLabel.text = NiceCurrencyFormat.GetValue(res);
            });
        }

        // The final step writes the exact target, covering any rounding in the steps before it,
        // and then runs the optional callback.
        lerp.AppendInterval(Time.unscaledDeltaTime);
        lerp.AppendCallback(delegate
        {
            textLabel.text = NiceCurrencyFormat.GetValue(newValue);
            callback?.Invoke();
        });
    }

    /// <summary>
    /// The blend is computed in float and truncated: a = 100, b = 200, f = 0.25 gives 125.
    /// </summary>
    static private ulong lerp(ulong a, ulong b, float f) => (ulong)(a + f * (b - a));
}
