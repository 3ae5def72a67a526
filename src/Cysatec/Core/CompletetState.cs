/*
 * Empty state that adds nothing to MainBaseState beyond a no-argument constructor.
 */
using UnityEngine;

namespace Cysatec.Core {
    public class CompletetState : MainBaseState {
        public CompletetState() {

        }
    }
}
