/*
 * An Image subclass that declares no members of its own.
 */
using UnityEngine.UI;

namespace HMUI {
    public class ImageView : Image {
    }
}
