/*
 * Covers the brains currency and the store. BuildStore assembles a session initializer, a
 * PurchaseManager holding one 50-brain product, and a BrainSupplyManager whose supply and
 * confirmation panels start hidden, with each object built inactive and activated once its fields
 * are set. Tests open the supply panel from the mission-select or upgrade-screen button, click the
 * product button, and check the refused and the paid outcomes. A last test checks that the brain
 * count survives a second initializer and an EngineHost.Reset.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

// Job 17: brains currency, store and purchases.
public class StoreTests : GameTest
{
    /// <summary>
    /// These are kept so the tests can click the product button and inspect the two panels after
    /// BuildStore returns.
    /// </summary>
    GameObject mSupplyPanel, mConfirmation, mProductButton;

    /// <summary>
    /// The menu scene as it holds the store: the game session initializer with its prefab, the
    /// PurchaseManager object with its products, and the brain supply manager with the supply panel
    /// (a product button inside) and the purchase confirmation panel, both hidden.
    /// </summary>
    void BuildStore()
    {
        // The session manager lives on a prefab, and the initializer creates it from that prefab.
        GameObject session = EngineHost.Prefab("GameSession", go => go.AddComponent<GameSessionManager>());
        Initializer(session.GetComponent<GameSessionManager>());

        GameObject purchase = new GameObject("PurchaseManager");
        // The purchase object stays inactive until the product list is assigned, so the manager
        // wakes with its products in place.
        purchase.SetActive(false);
        Product product = MissionScene.Child(purchase, "brains_50").AddComponent<Product>();
        product.productName = "brains_50";
        product.brainsPer = 50;
        purchase.AddComponent<PurchaseManager>().products = new System.Collections.Generic.List<Product> { product };
        purchase.SetActive(true);

        GameObject supply = new GameObject("BrainSupply");
        supply.SetActive(false);
        mSupplyPanel = MissionScene.Child(supply, "BrainSupplyPanel");
        // The half-second ScaleDownToZero clip is the panel's closing animation, which the later 2
        // s and 2.5 s runs outlast.
        mSupplyPanel.AddComponent<Animation>().AddClip(
            MissionScene.Clip("ScaleDownToZero", 0.5f, WrapMode.Once), "ScaleDownToZero");
        mProductButton = MissionScene.Child(mSupplyPanel, "Buy50");
        mProductButton.AddComponent<BoxCollider>();
        mProductButton.AddComponent<PurchaseOnClick>().productName = "brains_50";
        // The supply panel and the confirmation panel both start hidden; the tests expect the
        // buttons to show them.
        mSupplyPanel.SetActive(false);
        mConfirmation = MissionScene.Child(supply, "PurchaseConfirmation");
        MissionScene.Child(mConfirmation, "02Amount").AddComponent<UILabel>();
        mConfirmation.SetActive(false);
        BrainSupplyManager manager = supply.AddComponent<BrainSupplyManager>();
        manager.brainSupplyPanel = mSupplyPanel;
        manager.purchaseConfirmationPanel = mConfirmation;
        supply.SetActive(true);
    }

    /// <summary>
    /// Sets the prefab while the object is inactive, so the initializer sees it when it wakes; a
    /// second call with an existing session must not create another.
    /// </summary>
    static void Initializer(GameSessionManager prefab)
    {
        GameObject go = new GameObject("GameSessionInitializer");
        go.SetActive(false);
        go.AddComponent<GameSessionInitializer>().gameSessionPrefab = prefab;
        go.SetActive(true);
    }

    [Fact]
    public void BrainSupplyOpensAndAPurchaseIsRefused()
    {
        BuildStore();
        GameObject button = new GameObject("BrainSupplyButton");
        button.AddComponent<BrainSupplyButton_MissionSelect>().missionSelectManager =
            new GameObject("MissionSelect").AddComponent<MissionSelectManager>();
        EngineHost.Step();
        // A fresh session starts with 20 brains, the baseline the refused purchase must leave
        // untouched.
        Assert.Equal(20, GameSessionManager.Instance.getBrains());

        EngineHost.Send(button, "OnClick", null);
        Assert.True(mSupplyPanel.activeSelf);
        EngineHost.Step();
        // With the adapter left at its default result, the purchase is refused: a failure line is
        // logged, no confirmation is shown and the panel stays open.
        EngineHost.Send(mProductButton, "OnClick", null);
        EngineHost.Run(2f);

        Assert.Contains(EngineHost.Log, line => line.Contains("Purchase failed or was canceled."));
        Assert.False(mConfirmation.activeSelf);
        Assert.True(mSupplyPanel.activeSelf);
        Assert.Equal(20, GameSessionManager.Instance.getBrains());
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void APaidPurchaseIsConfirmedAndTheUpgradeScreenComesBack()
    {
        BuildStore();
        GameObject node = new GameObject("UpgradeNode");
        Collider nodeCollider = node.AddComponent<BoxCollider>();
        new GameObject("UpgradeScreen").AddComponent<UpgradeScreenManager>().nodeButtons = new[] { node };
        GameObject button = new GameObject("BrainSupplyButton");
        button.AddComponent<BrainSupplyButton_UpgradeScreen>();
        EngineHost.Step();
        // The test's own call stands for a store that took the payment.
        PurchaseManager purchases = Object.FindObjectOfType<PurchaseManager>();
        // purchaseAdapter is private, so reflection reaches it, and the cast expects the
        // NullPurchaseAdapter type.
        NullPurchaseAdapter adapter = (NullPurchaseAdapter)typeof(PurchaseManager)
            .GetField("purchaseAdapter", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(purchases);
        adapter.result = PurchaseManager.Results.Success;

        EngineHost.Send(button, "OnClick", null);
        // Opening the supply panel from the upgrade screen disables the node colliders, and they
        // are expected to be enabled again once the panel has closed.
        Assert.False(nodeCollider.enabled);
        EngineHost.Step(2);
        Assert.True(mSupplyPanel.activeSelf);
        EngineHost.Send(mProductButton, "OnClick", null);
        Assert.True(mConfirmation.activeSelf);
        // The confirmation label shows the product's brainsPer as text.
        Assert.Equal("50", mConfirmation.GetComponentInChildren<UILabel>().text);

        // 2.5 s covers the confirmation and the panel's closing animation.
        EngineHost.Run(2.5f);
        Assert.False(mSupplyPanel.activeSelf);
        Assert.True(nodeCollider.enabled);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void BrainsAreKeptAcrossScenesAndSessions()
    {
        BuildStore();
        EngineHost.Step();
        GameSessionManager session = GameSessionManager.Instance;
        // 20 + 15 = 35; removing 36 must fail and leave 35, and removing 5 then leaves 30.
        session.addBrains(15);
        Assert.False(session.removeBrains(36));
        Assert.True(session.removeBrains(5));

        // The next scene's initializer finds the session and makes no second one.
        Initializer(session);
        // Here the existing session is passed as the initializer's prefab, and one step later
        // there must still be a single session manager.
        EngineHost.Step();
        Assert.Single(Object.FindObjectsOfType<GameSessionManager>());

        EngineHost.Reset();
        BuildStore();
        EngineHost.Step();
        // After Reset and a rebuilt store, the 30 brains are read back, so the balance is stored
        // outside the scene.
        Assert.Equal(30, GameSessionManager.Instance.getBrains());
    }
}
