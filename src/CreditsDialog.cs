/*
 * Credits screen: three buttons open external web pages in the browser, and a close button
 * dismisses it. The handlers are attached after base.Start.
 */
using System;
using Hive;
using UnityEngine;

public class CreditsDialog : Dialog
{
    public Button CloseButton;
    [Header("UI")]
    public LabelButton DevButton;
    public LabelButton AudioButton;
    public LabelButton PublisherButton;

    protected override void Start()
    {
        base.Start();

        CloseButton.OnPressed += OnClosePressed;
        DevButton.OnPressed += OnDevPressed;
        AudioButton.OnPressed += OnAudioPressed;
        PublisherButton.OnPressed += OnPublisherPressed;
    }

    void OnDevPressed(object sender, EventArgs e)
    {
        Application.OpenURL("https://twitter.com/SampleDeveloper");
    }

    void OnAudioPressed(object sender, EventArgs e)
    {
        Application.OpenURL("http://audio-studio.example/");
    }

    void OnPublisherPressed(object sender, EventArgs e)
    {
        Application.OpenURL("http://publisher.example");
    }

    void OnClosePressed(object sender, EventArgs e)
    {
        Close();
    }
}
