/*
 * Serializable leaf of the UI data tree, adding nothing to the inherited name.
 */
using System;

namespace jalriNor.UI.Data
{
    [Serializable]
    public class UIActionData : AbsUIData
    {
    }
}
