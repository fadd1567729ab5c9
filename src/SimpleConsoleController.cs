/*
 * Static on-screen console. Print puts a line at the top, keeps at most five lines and makes the
 * text fully opaque. Update fades the text after displayTimeInSeconds and empties it once alpha
 * reaches zero. Print depends on Start having stored the GUIText.
 */
using UnityEngine;

public class SimpleConsoleController : MonoBehaviour {
    private static GUIText console;
    private static float timer;
    public float fadeOutSpeed = 3.0f;
    public int displayTimeInSeconds = 3;
    
    public static void Print(string text) {
        console.text = console.text.Insert(0, text + "\n");
        
        // After five prints the trailing newline makes six parts, so only that newline is cut.
        // From then on, each print drops the oldest line and five remain.
        if (console.text.Split("\n"[0]).Length > 5) {
            console.text = console.text.Substring(0, console.text.LastIndexOf("\n"));
        }
        
        console.material.color = new Color(console.material.color.r, console.material.color.g, console.material.color.b, 1.0f);
        timer = Time.fixedTime;
    }
    
    void Start() {
        console = (GUIText) GetComponent("GUIText");
        console.material.color = new Color(console.material.color.r, console.material.color.g, console.material.color.b, 0.0f);
        timer = 0.0f;
    }
    
    void Update() {
        if (console.material.color.a > 0.0f && Time.fixedTime > timer + displayTimeInSeconds) {
            console.material.color = new Color(console.material.color.r, console.material.color.g, console.material.color.b, console.material.color.a - Time.deltaTime * fadeOutSpeed);
        } else if (console.material.color.a <= 0.0f) {
            console.text = string.Empty;
        }
    }
}
