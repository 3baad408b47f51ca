/*
 * Serializes a ThemeData into the caller's buffer as a header followed by optional body sections.
 * The header is written once only to reserve its space. Each enabled section then records its
 * start offset into the theme and writes its colors, checked TGA images or sound bytes. Finally
 * the stream rewinds and the header is rewritten with the now-known offsets and type flags. The
 * theme is modified in place along the way, and a failed image check or an unknown lower-screen
 * background or move type throws.
 */
using System;
using System.IO;
using System.Text;
using ThemeBinaryConverter;
using ThemeMaker;

namespace ThemeBinaryConverter {
	class ThemeBodyExporter {
		public int export(ThemeData theme, byte[] buffer) {
			// A MemoryStream over an existing array has a fixed capacity. Position starts at 0,
			// and writing past buffer.Length throws instead of growing the stream.
			var stream = new MemoryStream(buffer);
			//とりあえず、ヘッダー分スキップ
			writeHeader(stream, theme);

			//================================================================
			//BodyDataの出力
			//================================================================

			Common.TgaType type;
			Common.TgaCheckerResult errorMessage, errorMessage1;

			//上画面背景
			if (theme.upBgType != BgType.None) {
				//単色原色
				if (theme.upBgType == BgType.Color || (theme.upBgType == BgType.Pattern && theme.upBgColorEnable)) {
					// The offset is taken before writing, so the header points at the first of the
					// seven color bytes. Pattern with upBgColorEnable writes both this block and
					// the images below.
					theme.upBgColorOffset = GetPosition(stream);
					Bin.writeByte(stream, theme.upBgColor.values[0]);
					Bin.writeByte(stream, theme.upBgColor.values[1]);
					Bin.writeByte(stream, theme.upBgColor.values[2]);
					Bin.writeByte(stream, theme.upBgColor.values[3]);
					Bin.writeByte(stream, theme.upBgColor.values[4]);
					Bin.writeByte(stream, theme.upBgColor.values[5]);
					Bin.writeByte(stream, theme.upBgColor.values[6]);
					// Padding after each color block makes the next section start at the position
					// Util.roundUp gives.
					Bin.writePaddingAuto(stream);
				}
				//画像
				type = Common.TgaType.None;
				if (theme.upBgType == BgType.None || theme.upBgType == BgType.Color) {
					//None
				} else if (theme.upBgType == BgType.Pattern) {
					type = Common.TgaType.UpBgImage_Small;
				} else if (theme.upBgMoveType == BgMoveType.Normal || theme.upBgMoveType == BgMoveType.Float) {
					type = Common.TgaType.UpBgImage_Slide;
				} else if (theme.upBgMoveType == BgMoveType.Fix) {
					type = Common.TgaType.UpBgImage_Fixed;
				}

				if (type != Common.TgaType.None) {
					errorMessage = Common.TgaChecker.check(theme.upBgImageFilePath[0], type);
					if (errorMessage.isFailure()) {
						throw new Exception(errorMessage.errorMessage());
					}
					// The offset is taken after the check passes and before writing, so it equals
					// the image's first byte.
					theme.upBgImageOffset[0] = GetPosition(stream);
					Bin.writeTga(stream, theme.upBgImageFilePath[0]);

					// The second pattern image is optional: an empty path skips it and leaves
					// upBgImageOffset[1] unchanged.
					if (theme.upBgType == BgType.Pattern && theme.upBgImageFilePath[1] != "") {
						//テクスチャ幅と h_size_div の整合性はチェックしない
						theme.upBgImageOffset[1] = GetPosition(stream);
						errorMessage1 = Common.TgaChecker.check(theme.upBgImageFilePath[1], Common.TgaType.UpBgImage_Small);
						if (errorMessage1.isFailure()) {
							throw new Exception(errorMessage1.errorMessage());
						}
						Bin.writeTga(stream, theme.upBgImageFilePath[1]);
					}
				}
			}

			//下画面背景
			if (theme.downBgType != BgType.None) {
				// The offset is recorded before the type is examined. For a Color lower background
				// nothing follows, so the offset equals the start of the next written section.
				theme.downBgImageOffset = GetPosition(stream);

				if (theme.downBgType == BgType.Wallpaper) {
					// Parapara and ParaparaType2 share one check type, and any other move type for
					// a wallpaper aborts with an exception that carries no message.
					if (theme.downBgMoveType == BgMoveType.Normal || theme.downBgMoveType == BgMoveType.Float) {
						type = Common.TgaType.DownBgImage_Slide;
					} else if (theme.downBgMoveType == BgMoveType.Parapara || theme.downBgMoveType == BgMoveType.ParaparaType2) {
						type = Common.TgaType.DownBgImage_Parapara;
					} else if (theme.downBgMoveType == BgMoveType.Fix) {
						type = Common.TgaType.DownBgImage_Fixed;
					} else {
						throw new Exception();
					}
					errorMessage = Common.TgaChecker.check(theme.downBgImageFilePath, type);
					if (errorMessage.isFailure()) {
						throw new Exception(errorMessage.errorMessage());
					}
					Bin.writeTga(stream, theme.downBgImageFilePath);
				} else if (theme.downBgType == BgType.Color) {
					//nothing
				} else {
					// Any lower background type besides Wallpaper and Color ends the export here.
					throw new Exception("DownBgType is invalid.");
				}
			}

			//カーソル
			if (theme.cursorType == CommonType.Use) {
				// Four RGB triples, 12 bytes, followed by zero padding.
				theme.cursorOffset = GetPosition(stream);
				Bin.writeColorRgb(stream, theme.cursorColor.dark);
				Bin.writeColorRgb(stream, theme.cursorColor.main);
				Bin.writeColorRgb(stream, theme.cursorColor.light);
				Bin.writeColorRgb(stream, theme.cursorColor.grow);
				Bin.writePaddingAuto(stream);
			}

			//フォルダ背景
			if (theme.folderType == FolderType.Color) {
				// The header flags are derived here from folderType: Color sets only the color
				// flag, and Image sets both because its layout also carries a color block. Any
				// other folderType leaves both flags and offsets as they were.
				theme.folderColorType = CommonType.Use;
				theme.folderImageType = CommonType.None;
				theme.folderColorOffset = GetPosition(stream);
				Bin.writeColorRgb(stream, theme.folderColor.dark);
				Bin.writeColorRgb(stream, theme.folderColor.main);
				Bin.writeColorRgb(stream, theme.folderColor.light);
				Bin.writeColorRgb(stream, theme.folderColor.shadow);
				Bin.writePaddingAuto(stream);
			} else if (theme.folderType == FolderType.Image) {
				theme.folderColorType = CommonType.Use;
				theme.folderImageType = CommonType.Use;
				theme.folderColorOffset = GetPosition(stream);
				Bin.writeColorRgb(stream, theme.folderImageColor.dark);
				Bin.writeColorRgb(stream, theme.folderImageColor.main);
				Bin.writeColorRgb(stream, theme.folderImageColor.light);
				Bin.writeColorRgb(stream, theme.folderImageColor.shadow);
				Bin.writePaddingAuto(stream);
				// The closed image is written first, then the open one. Each offset is taken just
				// before its own image, so the two may differ in size.
				theme.folderImageOffset_Close = GetPosition(stream);
				errorMessage = Common.TgaChecker.check(theme.folderImageFilePath_Close, Common.TgaType.FolderCloseImage);
				if (errorMessage.isFailure()) {
					throw new Exception(errorMessage.errorMessage());
				}
				Bin.writeTga(stream, theme.folderImageFilePath_Close);
				theme.folderImageOffset_Open = GetPosition(stream);
				errorMessage1 = Common.TgaChecker.check(theme.folderImageFilePath_Open, Common.TgaType.FolderOpenImage);
				if (errorMessage1.isFailure()) {
					throw new Exception(errorMessage1.errorMessage());
				}
				Bin.writeTga(stream, theme.folderImageFilePath_Open);
			}

			//アイコンベース
			if (theme.iconBaseType == IconBaseType.Color) {
				// The header flags are derived from iconBaseType in the same way as for folders.
				theme.iconBaseColorType = CommonType.Use;
				theme.iconBaseImageType = CommonType.None;
				theme.iconBaseColorOffset = GetPosition(stream);
				Bin.writeColorRgb(stream, theme.iconBaseColor.dark);
				Bin.writeColorRgb(stream, theme.iconBaseColor.main);
				Bin.writeColorRgb(stream, theme.iconBaseColor.light);
				Bin.writeColorRgb(stream, theme.iconBaseColor.shadow);
				// Only the shadow's alpha is stored, giving 4 × 3 + 1 = 13 bytes before padding.
				Bin.writeByte(stream, theme.iconBaseColor.shadow.a);
				Bin.writePaddingAuto(stream);
			} else if (theme.iconBaseType == IconBaseType.Image) {
				theme.iconBaseColorType = CommonType.Use;
				theme.iconBaseImageType = CommonType.Use;
				theme.iconBaseColorOffset = GetPosition(stream);
				Bin.writeColorRgb(stream, theme.iconBaseImageColor.dark);
				Bin.writeColorRgb(stream, theme.iconBaseImageColor.main);
				Bin.writeColorRgb(stream, theme.iconBaseImageColor.light);
				Bin.writeColorRgb(stream, theme.iconBaseImageColor.shadow);
				Bin.writeByte(stream, theme.iconBaseImageColor.shadow.a);
				Bin.writePaddingAuto(stream);

				// The big image is written before the small one, and each is checked against its
				// own size type first.
				theme.iconBaseOffset_Big = GetPosition(stream);
				errorMessage = Common.TgaChecker.check(theme.iconBaseImageFilePath_Big, Common.TgaType.IconBaseImage_Big);
				if (errorMessage.isFailure()) {
					throw new Exception(errorMessage.errorMessage());
				}
				Bin.writeTga(stream, theme.iconBaseImageFilePath_Big);
				theme.iconBaseOffset_Small = GetPosition(stream);
				errorMessage = Common.TgaChecker.check(theme.iconBaseImageFilePath_Small, Common.TgaType.IconBaseImage_Small);
				if (errorMessage.isFailure()) {
					throw new Exception(errorMessage.errorMessage());
				}
				Bin.writeTga(stream, theme.iconBaseImageFilePath_Small);
			}

			//LRボタンベース
			if (theme.lrButtonBaseType == CommonType.Use) {
				// Same 13-byte layout as the icon base.
				theme.lrButtonBaseOffset = GetPosition(stream);
				Bin.writeColorRgb(stream, theme.lrButtonBaseColor.dark);
				Bin.writeColorRgb(stream, theme.lrButtonBaseColor.main);
				Bin.writeColorRgb(stream, theme.lrButtonBaseColor.light);
				Bin.writeColorRgb(stream, theme.lrButtonBaseColor.shadow);
				Bin.writeByte(stream, theme.lrButtonBaseColor.shadow.a);
				Bin.writePaddingAuto(stream);
			}

			//LRボタン矢印
			if (theme.lrButtonArrowType == CommonType.Use) {
				// Only three triples here: dark, main and grow, 9 bytes.
				theme.lrButtonArrowOffset = GetPosition(stream);
				Bin.writeColorRgb(stream, theme.lrButtonArrowColor.dark);
				Bin.writeColorRgb(stream, theme.lrButtonArrowColor.main);
				Bin.writeColorRgb(stream, theme.lrButtonArrowColor.grow);
				Bin.writePaddingAuto(stream);
			}

			//下ボタン
			if (theme.bottomButtonType == CommonType.Use) {
				//textShadowPos は 4Byte
				theme.bottomButtonNormalOffset = GetPosition(stream);
				// BitConverter.GetBytes gives textShadowPos in the host's byte order. The block is
				// 4 + 4 × 3 + 1 + 4 × 3 = 29 bytes before padding.
				Bin.writeBytes(stream, BitConverter.GetBytes(theme.bottomButtonNormalColor.textShadowPos), 4);
				Bin.writeColorRgb(stream, theme.bottomButtonNormalColor.dark);
				Bin.writeColorRgb(stream, theme.bottomButtonNormalColor.main);
				Bin.writeColorRgb(stream, theme.bottomButtonNormalColor.light);
				Bin.writeColorRgb(stream, theme.bottomButtonNormalColor.shadow);
				Bin.writeByte(stream, theme.bottomButtonNormalColor.shadow.a);
				Bin.writeColorRgb(stream, theme.bottomButtonNormalColor.grow);
				Bin.writeColorRgb(stream, theme.bottomButtonNormalColor.textShadow);
				Bin.writeColorRgb(stream, theme.bottomButtonNormalColor.textMain);
				Bin.writeColorRgb(stream, theme.bottomButtonNormalColor.textSelect);
				Bin.writePaddingAuto(stream);

				// The quit block has the same 29-byte layout and shares bottomButtonType with the
				// normal block, so both are written or neither is.
				theme.bottomButtonQuitOffset = GetPosition(stream);
				Bin.writeBytes(stream, BitConverter.GetBytes(theme.bottomButtonQuitColor.textShadowPos), 4);
				Bin.writeColorRgb(stream, theme.bottomButtonQuitColor.dark);
				Bin.writeColorRgb(stream, theme.bottomButtonQuitColor.main);
				Bin.writeColorRgb(stream, theme.bottomButtonQuitColor.light);
				Bin.writeColorRgb(stream, theme.bottomButtonQuitColor.shadow);
				Bin.writeByte(stream, theme.bottomButtonQuitColor.shadow.a);
				Bin.writeColorRgb(stream, theme.bottomButtonQuitColor.grow);
				Bin.writeColorRgb(stream, theme.bottomButtonQuitColor.textShadow);
				Bin.writeColorRgb(stream, theme.bottomButtonQuitColor.textMain);
				Bin.writeColorRgb(stream, theme.bottomButtonQuitColor.textSelect);
				Bin.writePaddingAuto(stream);
			}

			//タイトル吹き出し
			if (theme.titleBalloonType == TitleBalloonType.Color) {
				// Color is the only balloon type that writes data, but titleBalloonType goes into
				// the header either way.
				theme.titleBalloonOffset = GetPosition(stream);
				Bin.writeColorRgb(stream, theme.titleBalloonColor.main);
				Bin.writeColorRgb(stream, theme.titleBalloonColor.light);
				Bin.writeColorRgb(stream, theme.titleBalloonColor.shadow);
				Bin.writeByte(stream, theme.titleBalloonColor.shadow.a);
				Bin.writeColorRgb(stream, theme.titleBalloonColor.textMain);
				Bin.writePaddingAuto(stream);
			}

			//アイコンプレート
			if (theme.iconPlateType == CommonType.Use) {
				// Same 13-byte layout as the icon base.
				theme.iconPlateOffset = GetPosition(stream);
				Bin.writeColorRgb(stream, theme.iconPlateColor.dark);
				Bin.writeColorRgb(stream, theme.iconPlateColor.main);
				Bin.writeColorRgb(stream, theme.iconPlateColor.light);
				Bin.writeColorRgb(stream, theme.iconPlateColor.shadow);
				Bin.writeByte(stream, theme.iconPlateColor.shadow.a);
				Bin.writePaddingAuto(stream);
			}

			//プレート背景
			if (theme.plateBgType == CommonType.Use) {
				// Three triples, 9 bytes.
				theme.plateBgOffset = GetPosition(stream);
				Bin.writeColorRgb(stream, theme.plateBgColor.dark);
				Bin.writeColorRgb(stream, theme.plateBgColor.main);
				Bin.writeColorRgb(stream, theme.plateBgColor.light);
				Bin.writePaddingAuto(stream);
			}

			//フォルダプレート
			if (theme.folderPlateType == CommonType.Use) {
				theme.folderPlateOffset = GetPosition(stream);
				Bin.writeColorRgb(stream, theme.folderPlateColor.dark);
				Bin.writeColorRgb(stream, theme.folderPlateColor.main);
				Bin.writeColorRgb(stream, theme.folderPlateColor.light);
				Bin.writeColorRgb(stream, theme.folderPlateColor.shadow);
				Bin.writeByte(stream, theme.folderPlateColor.shadow.a);
				Bin.writePaddingAuto(stream);
			}

			//フォルダの「戻る」ボタン
			if (theme.folderBackBtnType == CommonType.Use) {
				theme.folderBackBtnOffset = GetPosition(stream);
				// Same 29-byte layout as the bottom buttons.
				Bin.writeBytes(stream, BitConverter.GetBytes(theme.folderBackBtnColor.textShadowPos), 4);
				Bin.writeColorRgb(stream, theme.folderBackBtnColor.dark);
				Bin.writeColorRgb(stream, theme.folderBackBtnColor.main);
				Bin.writeColorRgb(stream, theme.folderBackBtnColor.light);
				Bin.writeColorRgb(stream, theme.folderBackBtnColor.shadow);
				Bin.writeByte(stream, theme.folderBackBtnColor.shadow.a);
				Bin.writeColorRgb(stream, theme.folderBackBtnColor.grow);
				Bin.writeColorRgb(stream, theme.folderBackBtnColor.textShadow);
				Bin.writeColorRgb(stream, theme.folderBackBtnColor.textMain);
				Bin.writeColorRgb(stream, theme.folderBackBtnColor.textSelect);
				Bin.writePaddingAuto(stream);
			}

			//設定ボタン
			if (theme.settingButtonType == CommonType.Use) {
				// Mixes two color sets: four base triples then three pictogram triples, 21 bytes
				// before padding.
				theme.settingButtonOffset = GetPosition(stream);
				Bin.writeColorRgb(stream, theme.settingButtonBaseColor.dark);
				Bin.writeColorRgb(stream, theme.settingButtonBaseColor.main);
				Bin.writeColorRgb(stream, theme.settingButtonBaseColor.light);
				Bin.writeColorRgb(stream, theme.settingButtonBaseColor.shadow);
				Bin.writeColorRgb(stream, theme.settingButtonPictColor.main);
				Bin.writeColorRgb(stream, theme.settingButtonPictColor.light);
				Bin.writeColorRgb(stream, theme.settingButtonPictColor.textMain);
				Bin.writePaddingAuto(stream);
			}

			//カメラガイド
			if (theme.cameraGuideType == CommonType.Use) {
				// Four triples, 12 bytes.
				theme.cameraGuideOffset = GetPosition(stream);
				Bin.writeColorRgb(stream, theme.cameraGuideColor.main);
				Bin.writeColorRgb(stream, theme.cameraGuideColor.light);
				Bin.writeColorRgb(stream, theme.cameraGuideColor.shadow);
				Bin.writeColorRgb(stream, theme.cameraGuideColor.textMain);
				Bin.writePaddingAuto(stream);
			}

			//バナー
			if (theme.bannerTextType == CommonType.Use) {
				// Two triples, main and textMain, 6 bytes.
				theme.bannerTextOffset = GetPosition(stream);
				Bin.writeColorRgb(stream, theme.bannerTextColor.main);
				Bin.writeColorRgb(stream, theme.bannerTextColor.textMain);
				Bin.writePaddingAuto(stream);
			}

			//SE
			if (theme.seType == CommonType.Use) {
				theme.seOffset = GetPosition(stream);
				string filepath = theme.seFilePath;
				// getFileBuffer reports the length through theme.seSize. That length limits the
				// write and is stored in the header next to seOffset.
				byte[] bytes = Util.getFileBuffer(filepath, out theme.seSize);
				Bin.writeBytes(stream, bytes, (int)theme.seSize);
				Bin.writePaddingAuto(stream);
			}

			//================================================================

			//今のストリーム位置がサイズ
			int size = (int)stream.Position;

			//改めてヘッダー出力
			writeHeader(stream, theme);
			// The size was captured before the rewrite because writeHeader moves Position back to
			// the start. The returned value is the length of header plus body.
			return size;
		}

		/// <summary>
		/// Rewinds to 0 and writes a fixed layout: a 4-byte version, one row-type byte, one BGM
		/// byte (1 or 0) and six zero bytes. Then come 46 four-byte fields of types, offsets and
		/// the sound size, 196 bytes before padding. The layout never depends on the theme, so both
		/// calls in export write the same length and the first reserves exactly what the second
		/// fills.
		/// </summary>
		private void writeHeader(MemoryStream ms, ThemeData theme) {
			ms.Position = 0;
			Bin.writeBinaryUInt(ms, theme.version);
			Bin.writeByte(ms, (byte)theme.recommendRowType);
			if (theme.useBGM) {
				Bin.writeByte(ms, 1);
			} else {
				Bin.writeByte(ms, 0);
			}
			Bin.writeByte(ms, 0);
			Bin.writeByte(ms, 0);
			Bin.writeByte(ms, 0);
			Bin.writeByte(ms, 0);
			Bin.writeByte(ms, 0);
			Bin.writeByte(ms, 0);
			Bin.writeBinaryUInt(ms, (uint)theme.upBgType);
			Bin.writeBinaryUInt(ms, (uint)theme.upBgMoveType);
			// For sections skipped in this export, the offsets keep whatever the theme held
			// before. On the first call every offset is such a prior value.
			Bin.writeBinaryUInt(ms, theme.upBgColorOffset);
			Bin.writeBinaryUInt(ms, theme.upBgImageOffset[0]);
			Bin.writeBinaryUInt(ms, theme.upBgImageOffset[1]);
			Bin.writeBinaryUInt(ms, (uint)theme.downBgType);
			Bin.writeBinaryUInt(ms, (uint)theme.downBgMoveType);
			Bin.writeBinaryUInt(ms, theme.downBgImageOffset);
			Bin.writeBinaryUInt(ms, (uint)theme.cursorType);
			Bin.writeBinaryUInt(ms, theme.cursorOffset);
			Bin.writeBinaryUInt(ms, (uint)theme.folderColorType);
			Bin.writeBinaryUInt(ms, theme.folderColorOffset);
			Bin.writeBinaryUInt(ms, (uint)theme.folderImageType);
			Bin.writeBinaryUInt(ms, theme.folderImageOffset_Close);
			Bin.writeBinaryUInt(ms, theme.folderImageOffset_Open);
			Bin.writeBinaryUInt(ms, (uint)theme.iconBaseColorType);
			Bin.writeBinaryUInt(ms, theme.iconBaseColorOffset);
			Bin.writeBinaryUInt(ms, (uint)theme.iconBaseImageType);
			Bin.writeBinaryUInt(ms, theme.iconBaseOffset_Big);
			Bin.writeBinaryUInt(ms, theme.iconBaseOffset_Small);
			Bin.writeBinaryUInt(ms, (uint)theme.lrButtonBaseType);
			Bin.writeBinaryUInt(ms, theme.lrButtonBaseOffset);
			Bin.writeBinaryUInt(ms, (uint)theme.lrButtonArrowType);
			Bin.writeBinaryUInt(ms, theme.lrButtonArrowOffset);
			Bin.writeBinaryUInt(ms, (uint)theme.bottomButtonType);
			Bin.writeBinaryUInt(ms, theme.bottomButtonNormalOffset);
			Bin.writeBinaryUInt(ms, theme.bottomButtonQuitOffset);
			Bin.writeBinaryUInt(ms, (uint)theme.titleBalloonType);
			Bin.writeBinaryUInt(ms, theme.titleBalloonOffset);
			Bin.writeBinaryUInt(ms, (uint)theme.iconPlateType);
			Bin.writeBinaryUInt(ms, theme.iconPlateOffset);
			Bin.writeBinaryUInt(ms, (uint)theme.plateBgType);
			Bin.writeBinaryUInt(ms, theme.plateBgOffset);
			Bin.writeBinaryUInt(ms, (uint)theme.folderPlateType);
			Bin.writeBinaryUInt(ms, theme.folderPlateOffset);
			Bin.writeBinaryUInt(ms, (uint)theme.folderBackBtnType);
			Bin.writeBinaryUInt(ms, theme.folderBackBtnOffset);
			Bin.writeBinaryUInt(ms, (uint)theme.settingButtonType);
			Bin.writeBinaryUInt(ms, theme.settingButtonOffset);
			Bin.writeBinaryUInt(ms, (uint)theme.cameraGuideType);
			Bin.writeBinaryUInt(ms, theme.cameraGuideOffset);
			Bin.writeBinaryUInt(ms, (uint)theme.bannerTextType);
			Bin.writeBinaryUInt(ms, theme.bannerTextOffset);
			Bin.writeBinaryUInt(ms, (uint)theme.seType);
			Bin.writeBinaryUInt(ms, theme.seSize);
			Bin.writeBinaryUInt(ms, theme.seOffset);
			// Padding here fixes where the first body section begins.
			Bin.writePaddingAuto(ms);

		}

		/// <summary>
		/// Truncates the long stream position to 32 bits to match the four-byte header fields.
		/// </summary>
		private static UInt32 GetPosition(Stream s) {
			return (UInt32)s.Position;
		}
	}
}
