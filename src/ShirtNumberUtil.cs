/*
 * Builds a new shirt texture with a player number painted on: AddNumber copies the shirt pixels,
 * then for each entry in numberDatas scales digit textures from the loaded asset bundle and blends
 * them in with that entry's color through CombineTextureTo. Apply runs once at the end, after all
 * pixels are set.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShirtNumberUtil
{
	public static Texture2D AddNumber(Texture2D shirtTex, List<ShirtNumberData> numberDatas, int number, ShirtColorData colorData)
	{
		Texture2D resultTex = new Texture2D(shirtTex.width, shirtTex.height, TextureFormat.ARGB32, false);
		resultTex.SetPixels(shirtTex.GetPixels());

		// A negative number returns an unmarked copy; above 99 only the last two digits stay, e.g.
		// 123 prints 23 with number1 = 3 and number2 = 2.
		if(number >= 0)
		{
			if(number > 99)
			{
				number %= 100;
			}else if(number < 0)
			{
				number = 0;
			}

			for(int i = 0; i < numberDatas.Count; i++)
			{
				int shirtNumberPositionX = (int)numberDatas[i].position.x;
				int shirtNumberPositionY = (int)numberDatas[i].position.y;
				float scale = numberDatas[i].scale;
				Color color = colorData.GetNumberColor(i);

				char[] spliter = new char[]{'_'};
				int number1 = Mathf.FloorToInt(number%10);
				int number2 = Mathf.FloorToInt(number/10);
				Texture2D numberTex1 = Singleton<Request>.Instance.wwwAsset.assetBundle.LoadAsset<Texture2D>("shirt_no_"+ number1);
				Texture2D numberTexClone1 = new Texture2D (numberTex1.width, numberTex1.height, TextureFormat.ARGB32, false);
				numberTexClone1.SetPixels (numberTex1.GetPixels ());
				TextureScale.Bilinear (numberTexClone1, Mathf.RoundToInt (numberTex1.width*scale), Mathf.RoundToInt (numberTex1.height*scale));

				// One digit is centered on the position; with two, the tens digit ends and the
				// units digit begins at the position's x.
				if(number2 == 0)
				{
					int combineX = shirtNumberPositionX - numberTexClone1.width/2;
					CombineTextureTo(resultTex, numberTexClone1, combineX, shirtNumberPositionY - numberTexClone1.height/2, color);
				}else
				{
					Texture2D numberTex2 = Singleton<Request>.Instance.wwwAsset.assetBundle.LoadAsset<Texture2D>("shirt_no_"+ number2);
					Texture2D numberTexClone2 = new Texture2D (numberTex2.width, numberTex2.height, TextureFormat.ARGB32, false);
					numberTexClone2.SetPixels (numberTex2.GetPixels ());

					TextureScale.Bilinear (numberTexClone2, Mathf.RoundToInt (numberTex2.width*scale), Mathf.RoundToInt (numberTex2.height*scale));

					CombineTextureTo(resultTex, numberTexClone1, shirtNumberPositionX, shirtNumberPositionY - numberTexClone1.height/2, color);
					CombineTextureTo(resultTex, numberTexClone2, shirtNumberPositionX - numberTexClone2.width, shirtNumberPositionY - numberTexClone2.height/2, color);
				}
			}
		}

		resultTex.Apply();

		return resultTex;
	}

	static void CombineTextureTo(Texture2D backTex, Texture2D frontTex, int frontX, int frontY, Color color)
	{
		int x = frontX;
		int y = frontY;

		// Converts the top-based y into texture rows, which count from the bottom; pixels falling
		// outside backTex are skipped.
		y = backTex.height - y - frontTex.height;

		for(int h = 0; h < frontTex.height; h++)
		{
			for(int w = 0; w < frontTex.width; w++)
			{
				if(w + x < 0 || h + y < 0 || w+x >= backTex.width || h+y >= backTex.height) continue;
				
				Color frontColor = frontTex.GetPixel(w, h);
				// Digit alpha sets how far the tint replaces the shirt color; below 0.5 the
				// shirt's own alpha is kept.
				Color resultColor = Color.Lerp(backTex.GetPixel(x+w, y+h), color, frontColor.a);
				if(frontColor.a < 0.5f)
				{
					resultColor.a = backTex.GetPixel(x+w, y+h).a;
				}

				backTex.SetPixel(x+w, y+h, resultColor);
			}
		}
	}
}
