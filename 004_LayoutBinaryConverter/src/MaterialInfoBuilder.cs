/*
 * Builds a MaterialInfo for a pane from either a Material or, when isCTR is set, a Material_CTR.
 * The Material path packs its colors and blend ratios into six constant colors. The Material_CTR
 * path copies its registers and, when detailed, alpha compare, blend mode and up to six TEV
 * stages. Both paths then size the texture arrays by isDetailed and check the name.
 */
using System;
using VALLELIO.LayoutBinaryConverter.Schema.Clyt;

internal class MaterialInfoBuilder
{
	public static MaterialInfo Build(Pane pane, Material src, Material_CTR srcCTR, bool isDetailed, bool isCTR)
	{
		MaterialInfo materialInfo = new MaterialInfo(pane, src, srcCTR, isDetailed, isCTR);
		if (!isCTR)
		{
			materialInfo.name = src.name;
			TexBlendRatio[] array = src.texBlendRatio;
			LayoutUtil.EnsureLength<TexBlendRatio>(ref array, 3);
			// Slot 0 holds whiteColor; the other slots start as 255 on every channel, so any
			// channel no ratio writes stays 255.
			materialInfo.konstColors = new Color4[6];
			materialInfo.color = new Color4(src.blackColor.r, src.blackColor.g, src.blackColor.b, src.blackColor.a);
			materialInfo.konstColors[0] = new Color4(src.whiteColor.r, src.whiteColor.g, src.whiteColor.b, src.whiteColor.a);
			for (int i = 1; i < materialInfo.konstColors.Length; i++)
			{
				materialInfo.konstColors[i] = new Color4(255, 255, 255, 255);
			}
			for (int ratioIndex = 0; ratioIndex < array.Length; ratioIndex++)
			{
				// Four ratios fill one color from the last slot backward in a, b, g, r order; for
				// example, ratioIndex 2 gives colorIndex 6-1-0=5 and writes konstColors[5].g.
				int colorIndex = materialInfo.konstColors.Length - 1 - ratioIndex / 4;
				switch (ratioIndex % 4)
				{
				case 0:
					materialInfo.konstColors[colorIndex].a = array[ratioIndex].color;
					break;
				case 1:
					materialInfo.konstColors[colorIndex].b = array[ratioIndex].color;
					break;
				case 2:
					materialInfo.konstColors[colorIndex].g = array[ratioIndex].color;
					break;
				case 3:
					materialInfo.konstColors[colorIndex].r = array[ratioIndex].color;
					break;
				}
			}
			materialInfo.texMap = src.texMap;
			materialInfo.texMatrix = src.texMatrix;
			materialInfo.texCoordGen = src.texCoordGen;
			LayoutUtil.EnsureLength<Material_CTRTevStage>(ref materialInfo.tevStage, 0);
		}
		else
		{
			materialInfo.name = srcCTR.name;
			materialInfo.color = srcCTR.tevColReg;
			materialInfo.konstColors = srcCTR.tevConstReg;
			materialInfo.texMap = srcCTR.texMap;
			materialInfo.texMatrix = srcCTR.texMatrix;
			materialInfo.texCoordGen = srcCTR.texCoordGen;
			if (!isDetailed)
			{
				LayoutUtil.EnsureLength<Material_CTRTevStage>(ref materialInfo.tevStage, 0);
			}
			else
			{
				materialInfo.alphaCompare = srcCTR.alphaCompare;
				materialInfo.blendMode = srcCTR.blendMode;
				// A null stage array or a count of zero or less yields an empty stage list.
				if (srcCTR.tevStage == null || srcCTR.tevStageNum <= 0)
				{
					LayoutUtil.EnsureLength<Material_CTRTevStage>(ref materialInfo.tevStage, 0);
				}
				else
				{
					materialInfo.tevStage = srcCTR.tevStage;
					// The count is capped at six, so a tevStageNum of 8 keeps 6 stages.
					LayoutUtil.EnsureLength<Material_CTRTevStage>(ref materialInfo.tevStage, Math.Min((int)srcCTR.tevStageNum, 6));
				}
			}
		}
		// Texture map, matrix and coordinate data are sized to 0 unless detailed, and to 3 when
		// detailed.
		if (!isDetailed)
		{
			LayoutUtil.EnsureLength<TexMap>(ref materialInfo.texMap, 0);
			LayoutUtil.EnsureLength<TexMatrix>(ref materialInfo.texMatrix, 0);
			LayoutUtil.EnsureLength<TexCoordGen>(ref materialInfo.texCoordGen, 0);
		}
		else
		{
			LayoutUtil.EnsureLength<TexMap>(ref materialInfo.texMap, 3);
			LayoutUtil.EnsureLength<TexMatrix>(ref materialInfo.texMatrix, 3);
			LayoutUtil.EnsureLength<TexCoordGen>(ref materialInfo.texCoordGen, 3);
		}
		Validate(materialInfo);
		return materialInfo;
	}

	private static void Validate(MaterialInfo materialInfo)
	{
		// A name must be 1 to 20 characters; a 21-character name throws.
		if (string.IsNullOrEmpty(materialInfo.name) || materialInfo.name.Length > 20)
		{
			throw new ConversionException(string.Format(VALLELIO.LayoutBinaryConverter.Properties.Resources.ErrorInvalidMaterialName, materialInfo.name));
		}
	}
}
