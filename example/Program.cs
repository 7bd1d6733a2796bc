// The start: builds the game scene in the engine stand-in and runs it in real time. Each line
// typed is a spoken phrase; the run ends when input ends.
// Usage: dotnet run --project example -- [sheet address, http://127.0.0.1:5080/sheet by default]
using UnityEngine;
using UnityEngine.SceneManagement;
using Voice;

GameScene.Register(args.Length > 0 ? args[0] : "http://127.0.0.1:5080/sheet");
SceneManager.LoadScene("GameScene");
Engine.Step(0);
CustomSingleTon<KeywordRecognizer>.Instance.OnRecognitionStopped.AddListener(Application.Quit);
Engine.Run();
