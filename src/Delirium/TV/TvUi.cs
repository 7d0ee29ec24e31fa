/*
 * Builds uGUI elements in code on a top-left, y-down pixel layout, with every element created
 * through Rect. Canvas provides a centred 1920x1080 frame to lay out in. Crop turns pixel
 * rectangles of a 1920x1080 image into UVs, and Clear removes children.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Delirium.TV
{
    public static class TvUi
    {
        public static readonly Color Ink=new(.88f,.87f,.82f);
        public static RectTransform Rect(Transform parent,string name,float x,float y,float w,float h)
        {
            // Pivot and anchors at (0,1) measure x and y from the parent's top-left corner. For
            // example, y=55 becomes anchoredPosition y=-55.
            var r=(RectTransform)new GameObject(name,typeof(RectTransform)).transform;r.SetParent(parent,false);r.pivot=r.anchorMax=r.anchorMin=new Vector2(0,1);r.anchoredPosition=new Vector2(x,-y);r.sizeDelta=new Vector2(w,h);return r;
        }
        public static RectTransform Canvas(Transform parent,string name)
        {
            // The root draws a black backdrop. Expand scaling keeps the whole 1920x1080 reference
            // visible, which can leave extra room on one axis.
            var r=Rect(parent,name,0,0,1920,1080);var c=r.gameObject.AddComponent<Canvas>();c.renderMode=RenderMode.ScreenSpaceOverlay;c.overrideSorting=true;c.sortingOrder=20;var s=r.gameObject.AddComponent<CanvasScaler>();s.uiScaleMode=CanvasScaler.ScaleMode.ScaleWithScreenSize;s.referenceResolution=new Vector2(1920,1080);s.screenMatchMode=CanvasScaler.ScreenMatchMode.Expand;r.gameObject.AddComponent<GraphicRaycaster>();r.gameObject.AddComponent<Image>().color=Color.black;
            // Centring the frame splits that extra room evenly on both sides. Callers should build
            // inside the returned frame, not the root.
            var frame=Rect(r,"ReferenceFrame",0,0,1920,1080);frame.anchorMax=frame.anchorMin=new Vector2(.5f,.5f);frame.pivot=new Vector2(.5f,.5f);frame.anchoredPosition=Vector2.zero;return frame;
        }
        public static Image Panel(Transform parent,string name,Rect bounds,Color color)
        {var img=Rect(parent,name,bounds.x,bounds.y,bounds.width,bounds.height).gameObject.AddComponent<Image>();img.color=color;return img;}
        /// <summary>
        /// Labels never take raycasts, so they do not block clicks on elements beneath them.
        /// </summary>
        public static Text Text(Transform parent,Font font,string value,Rect bounds,int size=24,TextAnchor align=TextAnchor.MiddleLeft)
        {var t=Rect(parent,"Text",bounds.x,bounds.y,bounds.width,bounds.height).gameObject.AddComponent<Text>();t.font=font;t.text=value;t.fontSize=size;t.color=Ink;t.alignment=align;t.raycastTarget=false;t.supportRichText=true;t.horizontalOverflow=HorizontalWrapMode.Wrap;return t;}
        /// <summary>
        /// Art does not take raycasts by default; a caller that needs clicks must enable
        /// raycastTarget again.
        /// </summary>
        public static RawImage Art(Transform parent,Texture texture,Rect bounds,Rect? crop=null)
        {var raw=Rect(parent,texture!=null?texture.name:"Art",bounds.x,bounds.y,bounds.width,bounds.height).gameObject.AddComponent<RawImage>();raw.texture=texture;raw.raycastTarget=false;if(crop.HasValue)raw.uvRect=crop.Value;return raw;}
        /// <summary>
        /// Converts top-left pixels to bottom-left UVs. For example, Crop(450,250,1040,830) gives
        /// (0.234, 0, 0.542, 0.769).
        /// </summary>
        public static Rect Crop(float x,float y,float w,float h){return new Rect(x/1920,1-(y+h)/1080,w/1920,h/1080);}
        public static Button Button(Transform parent,Font font,string text,Rect bounds,Action click,bool outline=false)
        {
            // Outlined buttons get a nearly opaque background, and other buttons a nearly
            // transparent one.
            var img=Panel(parent,text,bounds,new Color(.09f,.085f,.1f,outline?.95f:.1f));var b=img.gameObject.AddComponent<Button>();var c=b.colors;c.normalColor=Color.white;c.highlightedColor=new Color(.6f,.55f,.5f);c.pressedColor=new Color(.8f,.3f,.3f);b.colors=c;
            if(outline){var o=img.gameObject.AddComponent<Outline>();o.effectColor=Ink*.55f;o.effectDistance=new Vector2(1,-1);}
            Text(img.transform,font,text,new Rect(5,0,bounds.width-10,bounds.height),25,TextAnchor.MiddleCenter);b.onClick.AddListener(()=>click());return b;
        }
        public static InputField Input(Transform parent,Font font,string placeholder,Rect bounds,int limit,Action<string> changed)
        {
            // Every value change is forwarded to changed. Navigation is off so that directional
            // input does not move selection to other controls.
            var img=Panel(parent,"Input",bounds,new Color(.07f,.065f,.08f));var ol=img.gameObject.AddComponent<Outline>();ol.effectColor=Ink*.7f;ol.effectDistance=new Vector2(1,-1);var input=img.gameObject.AddComponent<InputField>();input.characterLimit=limit;var text=Text(img.transform,font,"",new Rect(12,0,bounds.width-24,bounds.height),27);input.textComponent=text;input.placeholder=Text(img.transform,font,placeholder,new Rect(12,0,bounds.width-24,bounds.height),22);input.placeholder.color=new Color(.5f,.48f,.48f);input.onValueChanged.AddListener(v=>changed(v));input.navigation=new Navigation{mode=Navigation.Mode.None};return input;
        }
        public static Slider Slider(Transform parent,Font font,string label,Rect bounds,float initial,Action<float> change)
        {
            // A transparent 32-pixel strip starting 12 pixels above the track widens the press
            // area. value is set before the listener is added, so the initial value does not call
            // change.
            Text(parent,font,label,new Rect(bounds.x,bounds.y,bounds.width,30),21);var track=Panel(parent,label,new Rect(bounds.x,bounds.y+40,bounds.width,8),new Color(.3f,.28f,.3f));var s=track.gameObject.AddComponent<Slider>();var hit=Rect(track.transform,"HitArea",0,-12,bounds.width,32).gameObject.AddComponent<Image>();hit.color=Color.clear;var handle=Panel(track.transform,"Handle",new Rect(0,-9,18,26),Ink);s.handleRect=handle.rectTransform;s.targetGraphic=handle;s.direction=UnityEngine.UI.Slider.Direction.LeftToRight;s.navigation=new Navigation{mode=Navigation.Mode.None};s.value=initial;s.onValueChanged.AddListener(v=>change(v));return s;
        }
        /// <summary>
        /// Each child is deactivated before Destroy, because Destroy only takes effect at the end
        /// of the frame.
        /// </summary>
        public static void Clear(Transform parent){for(var i=parent.childCount-1;i>=0;i--){var child=parent.GetChild(i).gameObject;child.SetActive(false);UnityEngine.Object.Destroy(child);}}
    }
}
