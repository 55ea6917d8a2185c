using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using ZenvoRix;
using Object = UnityEngine.Object;

public class FactoryTests : TouchTest
{
    [Fact]
    public void HomeButton_ATapPressesItThroughTheEventSystem_AndNotThe3DObjectsBehindIt()
    {
        Scene(() =>
        {
            ParentsLockTestKit.AddEventSystem();
            var behind = Make<DPRaycastReceiver>("Behind", Vector3.zero, typeof(BoxCollider));
            behind.GetComponent<BoxCollider>().size = new Vector3(20, 20, 1);
            behind.OnTouch += hit => events.Add("3D");
        }, nameof(SceneType.factoryselect));
        CandyFactoryUI.ShowWholeButton();
        var button = Object.FindObjectOfType<CandyFactoryUI>().GetComponentInChildren<Button>(true);
        var clicks = 0;
        Action clicked = () => clicks++;
        CandyFactoryUI.OnHomeButtonClicked += clicked;
        try
        {
            ParentsLockTestKit.Tap(button);
            Assert.Equal(1, clicks);
            Assert.Empty(events);

            ParentsLockTestKit.Tap(button); // the button is hidden now: the tap reaches the screen behind it
            Assert.Equal(1, clicks);
            Assert.Equal(new[] { "3D" }, events);
        }
        finally { CandyFactoryUI.OnHomeButtonClicked -= clicked; }
    }
}
