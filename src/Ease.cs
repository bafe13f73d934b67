using UnityEngine;

// Base of the easing classes (Penner equations): t is the elapsed time, b the start value,
// c the change and d the duration.
internal class Ease {
}
