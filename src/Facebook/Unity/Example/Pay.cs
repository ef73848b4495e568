/*
 * Demo menu that takes a product from a text field and starts a canvas payment for it.
 */
using UnityEngine;
using Facebook.Unity;

namespace Facebook.Unity.Example
{
    class Pay : MenuBase
    {
        private string payProduct = string.Empty;

        protected override void GetGui()
        {
            this.LabelAndTextField(
                "Product: ",
                ref this.payProduct);

            if (this.Button("Call Pay"))
            {
                this.CallFBPay();
            }

            GUILayout.Space(10);
        }

        private void CallFBPay()
        {
            // Sends the entered product with action "purchaseitem" and quantity 1, leaving the
            // optional arguments null; the result goes to HandleResult.
            FB.Canvas.Pay(
                this.payProduct,
                "purchaseitem",
                1,
                null,
                null,
                null,
                null,
                null,
                this.HandleResult);
        }
    }
}
