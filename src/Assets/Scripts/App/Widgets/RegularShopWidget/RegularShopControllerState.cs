/*
 * Holds the regular shop controller's state, a list of retired regulars' names that starts empty.
 */
using System.Collections.Generic;

namespace RegularShopWidget
{
    public class RegularShopControllerState
    {
        public List<string> RetiredRegularNames;

        public RegularShopControllerState()
        {
            RetiredRegularNames = new List<string>();
        }
    }
}
