using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PodiumTests : SceneTest
{
    [Fact]
    public void ASecondPlacePodiumRisesAfterTwoSecondsAndShowsNameAndFlag()
    {
        GameObject save = Root("Save manager");
        ShopInventory inventory = Flags(2);
        Set(save.AddComponent<SaveManager>(), "_inventory", inventory);
        save.SetActive(true);

        GameObject root = Root("Podium 2");
        Podium podium = root.AddComponent<Podium>();
        GameObject block = Child(root, "block");
        block.AddComponent<RectTransform>();
        block.transform.localPosition = new Vector3(0, 100, 0);
        Set(podium, "_podium", block.GetComponent<RectTransform>());
        TMP_Text name = Child<TextMeshProUGUI>(root);
        Set(podium, "_nameText", name);
        Image flag = Child<Image>(root);
        Set(podium, "_logoImage", flag);
        Set(podium, "_cup", Child(root, "cup").transform);
        ParticleSystem main = Child<ParticleSystem>(root);
        Set(podium, "_cupParticles", new[] { main });
        Set(podium, "_cupParticlesSecondary", new ParticleSystem[0]);
        GameObject start = Child(root, "start");
        start.transform.localPosition = new Vector3(0, -300, 0);
        Set(podium, "_startPosition", start.transform);
        Set(podium, "_position", 2);
        root.SetActive(true);
        Host.Step(1);

        podium.InitWithPlayerNameAndFlag("Anna", "flag1");
        podium.ShowPodium();
        Assert.Equal("Anna", name.text);
        Assert.Same(inventory.GetFlagItems()[1].Icon, flag.sprite);
        Assert.Equal(new Vector3(0, -300, 0), block.transform.localPosition);
        Assert.Equal(Vector3.zero, flag.transform.localScale);

        Host.Step(110);
        Assert.Equal(new Vector3(0, -300, 0), block.transform.localPosition);
        Host.Step(90);
        Assert.Equal(new Vector3(0, 100, 0), block.transform.localPosition);
        Assert.True(main.isPlaying);
        Host.Step(30);
        Assert.Equal(Vector3.one, flag.transform.localScale);
    }
}
