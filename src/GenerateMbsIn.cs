using MBD;
using MBD.Data;
using MBD.Data.Business;
using MBD.Presentation;

using System;
using System.Text;

namespace DORVERIO.Internal
{
	/// <summary>
	/// Builds the MBS.IN file for the engineering design software. The file is positional: the line
	/// number is the field identity, and each trailing J comment gives the line a value lands on.
	/// Adding, removing or reordering any writeLine call shifts every later field.
	/// </summary>
	public class GenerateMbsIn
	{
		public static FileNode GenerateFileNode(Job job)
		{
			// UTF8.GetBytes emits no byte order mark, so the first byte of the file is the first
			// letterhead character.
			return new FileNode("MBS.IN", Encoding.UTF8.GetBytes(MbsInContents(job)) );
		}

		/// <summary>
		/// Returns exactly 563 lines, J1 to J563, each ending in Environment.NewLine, which is CR
		/// LF on Windows. Null values still take their line as an empty line, so the count never
		/// changes.
		/// </summary>
		private static string MbsInContents (Job job)
		{
			var result = new StringBuilder();

			// Only the first building and, below, the first price layer are read; an empty list
			// throws here before anything is written.
			var bldg = job.Buildings[0].Building;
			// The leading space is part of the J13 value. Each dimension goes through a fresh
			// converter, because the unitConv getter creates a new provider on every access.
			var dims = string.Format(" {0} x {1} x {2}",
				unitConv.DistanceUnitConverter.ToTargetUnitShortString(bldg.Width),
				unitConv.DistanceUnitConverter.ToTargetUnitShortString(bldg.Length),
				unitConv.DistanceUnitConverter.ToTargetUnitShortString(bldg.FrontWall.EaveHeight) );
			// Only a null delivery address falls back to the site person's address. A non-null
			// delivery address with empty parts is still used. This address feeds J8, J9, J36 and
			// J66.
			var address = job.JobData.DeliveryAddress == null ? job.SitePerson.Address : job.JobData.DeliveryAddress;
			// A non-empty company name replaces the person's name on J4. J74 always writes the
			// person's full name.
			var customerName = job.Customer.FullName;
			if (!string.IsNullOrEmpty(job.Customer.CompanyName))
				customerName = job.Customer.CompanyName;
			// Primary frame colour decides first. Gray or GrayPrimed gives 2 and Galvanized gives
			// 3. Any other primary colour gives 4 with galvanized secondaries and 1 otherwise. The
			// initial "1" is overwritten on every path.
			var frameColorCode = "1";
			if (bldg.PrimaryFramesColor == FrameColor.Gray || bldg.PrimaryFramesColor == FrameColor.GrayPrimed)
				frameColorCode = "2";
			else if (bldg.PrimaryFramesColor == FrameColor.Galvanized)
				frameColorCode = "3";
			else {
				if (bldg.SecondaryFramesColor == FrameColor.Galvanized)
					frameColorCode = "4";
				else
					frameColorCode = "1";
			}
			// This depends only on the secondary colour, so the same colour can show in both
			// codes. For example, a gray primary with galvanized secondaries writes 2 at J43 and 2
			// at J150.
			var secondaryFrameColorCode = "1";
			if (bldg.SecondaryFramesColor == FrameColor.Galvanized)
				secondaryFrameColorCode = "2";
			// A spacing of zero or less becomes 12. J92 formats it with two decimals, so 5 is
			// written as 5.00 and the default as 12.00.
			var purlinSpacing = bldg.PurlinSpacing > 0 ? bldg.PurlinSpacing : 12;
			// Formatted with the current culture, like J92 and J204, so the decimal separator
			// follows the machine's regional settings.
			var buildingShipping = job.JobQuote.JobPricesLayers[0].BuildingShipping.ToString("0.00");
			// Stays empty, so J88 is always an empty line.
			var buildingPrice = "";

			var field52 = "0";
			var field53 = "0";
			var field54 = "0";
			var field57 = "0";
			var field58 = "0";
			var field59 = "0";
			var field67 = "0";
			var field68 = "0";
			var field69 = "0";

			// Certification flags. Sealed sets J52, J58, J59 and J67 to 3. Signed sets the same
			// fields except J52. Every other value sets only J69. J53, J54, J57 and J68 are
			// written as 0 on every path.
			if (job.DrawingCertification == DrawingCertification.SealedFromEngineer) {
				field52 = "3";
				field58 = "3";
				field59 = "3";
				field67 = "3";
			}
			else if (job.DrawingCertification == DrawingCertification.SignedFromEngineer) {
				field58 = "3";
				field59 = "3";
				field67 = "3";
			}
			else
				field69 = "3";
			
			// J1 to J3 are the fixed letterhead. J212 to J214 and J221 to J223 repeat the city,
			// state and zip as separate lines.
			writeLine(result, "Example Steel Structures"); // J1
			writeLine(result, "100 Example Road"); // J2
			writeLine(result, "Springfield Texas 75000"); // J3
			writeLine(result, customerName); // J4
			writeLine(result, job.Customer.Address.AddressLine1); // J5
			writeLine(result, AddressCityLine(job.Customer.Address)); // J6
			writeLine(result, job.ProjectName); // J7
			writeLine(result, address.AddressLine1); // J8
			writeLine(result, AddressCityLine(address)); // J9
			writeLine(result, job.JobNumber); // J10
			writeLine(result, "DES"); // J11
			writeLine(result, "JJ/MM"); // J12
			// Width, then length, then front-wall eave height, matching the order in the format
			// string above.
			writeLine(result, dims); // J13 width, length, height
			writeLine(result, "JJ/MM"); // J14
			writeLine(result, "DET"); // J15
			// J16 and J82 both come from HasSheetNotch. J82 writes 1.5 when the flag is set and 0
			// otherwise, so both lines change together.
			writeLine(result, bldg.HasSheetNotch.GetYNString()); // J16
			// Empty lines and single-space lines are written as distinct values throughout the
			// file. Keep each one exactly as it is.
			writeLine(result, ""); // J17
			writeLine(result, " "); // J18
			writeLine(result, " "); // J19
			writeLine(result, "N"); // J20
			writeLine(result, " "); // J21
			writeLine(result, " "); // J22
			writeLine(result, " "); // J23
			writeLine(result, " "); // J24
			writeLine(result, " "); // J25
			writeLine(result, " "); // J26
			writeLine(result, " "); // J27
			writeLine(result, " "); // J28
			writeLine(result, " "); // J29
			writeLine(result, "2"); // J30
			writeLine(result, "N"); // J31
			writeLine(result, ""); // J32
			writeLine(result, "W"); // J33
			writeLine(result, "Y"); // J34
			writeLine(result, " "); // J35
			writeLine(result, address.County); // J36
			writeLine(result, ""); // J37
			writeLine(result, "5"); // J38
			writeLine(result, job.Customer.Email); // J39
			writeLine(result, "II"); // J40
			writeLine(result, " "); // J41
			writeLine(result, job.Customer.MobilePhone); // J42
			writeLine(result, frameColorCode); // J43
			writeLine(result, " "); // J44
			writeLine(result, "N"); // J45
			writeLine(result, "N"); // J46
			writeLine(result, ""); // J47
			writeLine(result, "Freight"); // J48
			writeLine(result, ""); // J49
			writeLine(result, ""); // J50
			writeLine(result, "0"); // J51
			writeLine(result, field52); // J52
			writeLine(result, field53); // J53
			writeLine(result, field54); // J54
			writeLine(result, job.Revision.ToString()); // J55
			// J56 and J65 carry the same sales person's name.
			writeLine(result, job.SalesPerson.FullName); // J56
			writeLine(result, field57); // J57
			writeLine(result, field58); // J58
			writeLine(result, field59); // J59
			writeLine(result, "N"); // J60
			writeLine(result, " "); // J61
			writeLine(result, " "); // J62
			writeLine(result, " "); // J63
			writeLine(result, "N"); // J64
			writeLine(result, job.SalesPerson.FullName); // J65
			writeLine(result, address.Country); // J66
			writeLine(result, field67); // J67
			writeLine(result, field68); // J68
			writeLine(result, field69); // J69
			writeLine(result, "@"); // J70
			// J71 and J72, and J100 and J101, repeat the customer address already given at J5 and
			// J6.
			writeLine(result, job.Customer.Address.AddressLine1); // J71
			writeLine(result, AddressCityLine(job.Customer.Address)); // J72
			writeLine(result, job.Customer.PhoneText); // J73
			writeLine(result, job.Customer.FullName); // J74
			writeLine(result, job.Customer.Fax); // J75
			writeLine(result, "30.00"); // J76
			writeLine(result, buildingShipping); // J77
			writeLine(result, " "); // J78
			writeLine(result, ""); // J79
			writeLine(result, " "); // J80
			writeLine(result, " "); // J81
			writeLine(result, bldg.HasSheetNotch ? "1.5" : "0"); // J82
			writeLine(result, "12"); // J83
			writeLine(result, " "); // J84
			writeLine(result, " "); // J85
			writeLine(result, " "); // J86
			writeLine(result, "8.5"); // J87
			writeLine(result, buildingPrice); // J88
			writeLine(result, "0.00"); // J89
			writeLine(result, ""); // J90
			writeLine(result, " "); // J91
			writeLine(result, purlinSpacing.ToString("0.00")); // J92
			writeLine(result, "N"); // J93
			writeLine(result, " "); // J94
			writeLine(result, " "); // J95
			writeLine(result, " "); // J96
			writeLine(result, " "); // J97
			writeLine(result, " "); // J98
			writeLine(result, " "); // J99
			// J				K			L		M		N		O		P		Q		R		S		T		U		V		W
			writeLine(result, job.Customer.Address.AddressLine1); // J100
			writeLine(result, AddressCityLine(job.Customer.Address)); // J101
			writeLine(result, job.SitePerson.Phone); // J102
			writeLine(result, " "); // J103
			writeLine(result, " "); // J104
			writeLine(result, " "); // J105
			writeLine(result, " "); // J106
			writeLine(result, " "); // J107
			writeLine(result, " "); // J108
			writeLine(result, " "); // J109
			writeLine(result, " "); // J110
			writeLine(result, " "); // J111
			writeLine(result, " "); // J112
			writeLine(result, " "); // J113
			writeLine(result, " "); // J114
			writeLine(result, " "); // J115
			writeLine(result, " "); // J116
			writeLine(result, " "); // J117
			writeLine(result, " "); // J118
			writeLine(result, " "); // J119
			writeLine(result, " "); // J120
			writeLine(result, " "); // J121
			writeLine(result, " "); // J122
			writeLine(result, " "); // J123
			writeLine(result, " "); // J124
			writeLine(result, " "); // J125
			writeLine(result, " "); // J126
			writeLine(result, " "); // J127
			writeLine(result, " "); // J128
			writeLine(result, " "); // J129
			// J				K			L		M		N		O		P		Q		R		S		T		U		V		W
			writeLine(result, " "); // J130
			writeLine(result, " "); // J131
			writeLine(result, " "); // J132
			writeLine(result, " "); // J133
			writeLine(result, " "); // J134
			writeLine(result, " "); // J135
			writeLine(result, " "); // J136
			writeLine(result, " "); // J137
			writeLine(result, " "); // J138
			writeLine(result, " "); // J139
			writeLine(result, " "); // J140
			writeLine(result, " "); // J141
			writeLine(result, " "); // J142
			writeLine(result, " "); // J143
			writeLine(result, " "); // J144
			writeLine(result, " "); // J145
			writeLine(result, " "); // J146
			writeLine(result, " "); // J147
			writeLine(result, " "); // J148
			writeLine(result, " "); // J149
			writeLine(result, secondaryFrameColorCode); // J150
			writeLine(result, " "); // J151
			writeLine(result, " "); // J152
			writeLine(result, " "); // J153
			writeLine(result, " "); // J154
			writeLine(result, " "); // J155
			writeLine(result, " "); // J156
			writeLine(result, " "); // J157
			writeLine(result, " "); // J158
			writeLine(result, " "); // J159
			// J				K			L		M		N		O		P		Q		R		S		T		U		V		W
			writeLine(result, "Y"); // J160
			writeLine(result, " "); // J161
			writeLine(result, "Y"); // J162
			writeLine(result, "Y"); // J163
			writeLine(result, "0"); // J164
			writeLine(result, "0"); // J165
			writeLine(result, "0"); // J166
			writeLine(result, "0"); // J167
			writeLine(result, "0"); // J168
			writeLine(result, "0"); // J169
			writeLine(result, " "); // J170
			writeLine(result, " "); // J171
			writeLine(result, " "); // J172
			writeLine(result, " "); // J173
			writeLine(result, " "); // J174
			writeLine(result, " "); // J175
			writeLine(result, " "); // J176
			writeLine(result, " "); // J177
			writeLine(result, " "); // J178
			writeLine(result, " "); // J179
			writeLine(result, " "); // J180
			writeLine(result, " "); // J181
			writeLine(result, "Approval Drawings with Engineer's Seal"); // J182
			writeLine(result, " "); // J183
			writeLine(result, " "); // J184
			writeLine(result, " "); // J185
			writeLine(result, " "); // J186
			writeLine(result, " "); // J187
			writeLine(result, " "); // J188
			writeLine(result, " "); // J189
			// J				K			L		M		N		O		P		Q		R		S		T		U		V		W
			writeLine(result, " "); // J190
			writeLine(result, " "); // J191
			writeLine(result, " "); // J192
			writeLine(result, " "); // J193
			writeLine(result, " "); // J194
			writeLine(result, " "); // J195
			writeLine(result, " "); // J196
			writeLine(result, " "); // J197
			writeLine(result, " "); // J198
			writeLine(result, " "); // J199
			writeLine(result, " "); // J200
			writeLine(result, " "); // J201
			writeLine(result, " "); // J202
			writeLine(result, " "); // J203
			// The "g" format is the current culture's short date and time, so this line's layout
			// varies with machine settings.
			writeLine(result, DateTime.Now.ToString("g")); // J204
			writeLine(result, " "); // J205
			writeLine(result, " "); // J206
			writeLine(result, " "); // J207
			writeLine(result, " "); // J208
			writeLine(result, " "); // J209
			writeLine(result, "N"); // J210
			writeLine(result, " "); // J211
			writeLine(result, "SPRINGFIELD"); // J212
			writeLine(result, "TX"); // J213
			writeLine(result, "75000"); // J214
			writeLine(result, " "); // J215
			writeLine(result, " "); // J216
			writeLine(result, " "); // J217
			writeLine(result, " "); // J218
			writeLine(result, " "); // J219
			// J				K			L		M		N		O		P		Q		R		S		T		U		V		W
			writeLine(result, " "); // J220
			writeLine(result, "SPRINGFIELD"); // J221
			writeLine(result, "TX"); // J222
			writeLine(result, "75000"); // J223
			writeLine(result, "N"); // J224
			writeLine(result, "N"); // J225
			writeLine(result, "N"); // J226
			writeLine(result, "Y"); // J227
			writeLine(result, " "); // J228
			writeLine(result, " "); // J229
			writeLine(result, " "); // J230
			writeLine(result, " "); // J231
			writeLine(result, " "); // J232
			writeLine(result, " "); // J233
			writeLine(result, " "); // J234
			writeLine(result, " "); // J235
			writeLine(result, " "); // J236
			writeLine(result, " "); // J237
			writeLine(result, " "); // J238
			writeLine(result, " "); // J239
			writeLine(result, " "); // J240
			writeLine(result, " "); // J241
			writeLine(result, " "); // J242
			writeLine(result, " "); // J243
			writeLine(result, " "); // J244
			writeLine(result, " "); // J245
			writeLine(result, " "); // J246
			writeLine(result, " "); // J247
			writeLine(result, " "); // J248
			writeLine(result, " "); // J249
			// J				K			L		M		N		O		P		Q		R		S		T		U		V		W
			writeLine(result, " "); // J250
			writeLine(result, " "); // J251
			writeLine(result, " "); // J252
			writeLine(result, " "); // J253
			writeLine(result, " "); // J254
			writeLine(result, " "); // J255
			writeLine(result, " "); // J256
			writeLine(result, " "); // J257
			writeLine(result, " "); // J258
			writeLine(result, " "); // J259
			writeLine(result, " "); // J260
			writeLine(result, " "); // J261
			writeLine(result, " "); // J262
			writeLine(result, " "); // J263
			writeLine(result, " "); // J264
			writeLine(result, " "); // J265
			writeLine(result, " "); // J266
			writeLine(result, " "); // J267
			writeLine(result, " "); // J268
			writeLine(result, " "); // J269
			writeLine(result, " "); // J270
			writeLine(result, " "); // J271
			writeLine(result, " "); // J272
			writeLine(result, " "); // J273
			writeLine(result, " "); // J274
			writeLine(result, " "); // J275
			writeLine(result, " "); // J276
			writeLine(result, " "); // J277
			writeLine(result, " "); // J278
			writeLine(result, " "); // J279
			// J				K			L		M		N		O		P		Q		R		S		T		U		V		W
			writeLine(result, " "); // J280
			writeLine(result, " "); // J281
			writeLine(result, " "); // J282
			writeLine(result, " "); // J283
			writeLine(result, " "); // J284
			writeLine(result, " "); // J285
			writeLine(result, " "); // J286
			writeLine(result, " "); // J287
			writeLine(result, " "); // J288
			writeLine(result, " "); // J289
			writeLine(result, " "); // J290
			writeLine(result, " "); // J291
			writeLine(result, " "); // J292
			writeLine(result, " "); // J293
			writeLine(result, " "); // J294
			writeLine(result, " "); // J295
			writeLine(result, " "); // J296
			writeLine(result, " "); // J297
			writeLine(result, "N"); // J298
			writeLine(result, "N"); // J299
			writeLine(result, " "); // J300
			writeLine(result, " "); // J301
			writeLine(result, " "); // J302
			writeLine(result, " "); // J303
			writeLine(result, " "); // J304
			writeLine(result, " "); // J305
			writeLine(result, " "); // J306
			writeLine(result, " "); // J307
			writeLine(result, " "); // J308
			writeLine(result, " "); // J309
			// J				K			L		M		N		O		P		Q		R		S		T		U		V		W
			writeLine(result, " "); // J310
			writeLine(result, " "); // J311
			writeLine(result, " "); // J312
			writeLine(result, " "); // J313
			writeLine(result, " "); // J314
			writeLine(result, " "); // J315
			writeLine(result, " "); // J316
			writeLine(result, " "); // J317
			writeLine(result, " "); // J318
			writeLine(result, " "); // J319
			writeLine(result, " "); // J320
			writeLine(result, " "); // J321
			writeLine(result, " "); // J322
			writeLine(result, " "); // J323
			writeLine(result, " "); // J324
			writeLine(result, " "); // J325
			writeLine(result, " "); // J326
			writeLine(result, " "); // J327
			writeLine(result, " "); // J328
			writeLine(result, " "); // J329
			writeLine(result, " "); // J330
			writeLine(result, " "); // J331
			writeLine(result, " "); // J332
			writeLine(result, " "); // J333
			writeLine(result, " "); // J334
			writeLine(result, " "); // J335
			writeLine(result, " "); // J336
			writeLine(result, " "); // J337
			writeLine(result, " "); // J338
			writeLine(result, " "); // J339
			// J				K			L		M		N		O		P		Q		R		S		T		U		V		W
			writeLine(result, " "); // J340
			writeLine(result, " "); // J341
			writeLine(result, " "); // J342
			writeLine(result, " "); // J343
			writeLine(result, " "); // J344
			writeLine(result, " "); // J345
			writeLine(result, " "); // J346
			writeLine(result, " "); // J347
			writeLine(result, " "); // J348
			writeLine(result, " "); // J349
			writeLine(result, " "); // J350
			writeLine(result, " "); // J351
			writeLine(result, " "); // J352
			writeLine(result, " "); // J353
			writeLine(result, " "); // J354
			writeLine(result, " "); // J355
			writeLine(result, " "); // J356
			writeLine(result, " "); // J357
			writeLine(result, " "); // J358
			writeLine(result, " "); // J359
			writeLine(result, " "); // J360
			writeLine(result, " "); // J361
			writeLine(result, " "); // J362
			writeLine(result, " "); // J363
			writeLine(result, " "); // J364
			writeLine(result, " "); // J365
			writeLine(result, " "); // J366
			writeLine(result, " "); // J367
			writeLine(result, " "); // J368
			writeLine(result, " "); // J369
			writeLine(result, " "); // J370
			writeLine(result, " "); // J371
			writeLine(result, " "); // J372
			writeLine(result, " "); // J373
			writeLine(result, " "); // J374
			writeLine(result, " "); // J375
			writeLine(result, " "); // J376
			writeLine(result, " "); // J377
			writeLine(result, " "); // J378
			writeLine(result, " "); // J379
			writeLine(result, " "); // J380
			writeLine(result, " "); // J381
			writeLine(result, " "); // J382
			writeLine(result, " "); // J383
			writeLine(result, " "); // J384
			writeLine(result, " "); // J385
			writeLine(result, " "); // J386
			writeLine(result, " "); // J387
			writeLine(result, " "); // J388
			writeLine(result, " "); // J389
			writeLine(result, " "); // J390
			writeLine(result, " "); // J391
			writeLine(result, " "); // J392
			writeLine(result, " "); // J393
			writeLine(result, " "); // J394
			writeLine(result, " "); // J395
			writeLine(result, " "); // J396
			writeLine(result, " "); // J397
			writeLine(result, " "); // J398
			writeLine(result, " "); // J399
			// J				K			L		M		N		O		P		Q		R		S		T		U		V		W
			writeLine(result, " "); // J400
			writeLine(result, " "); // J401
			writeLine(result, " "); // J402
			writeLine(result, " "); // J403
			writeLine(result, " "); // J404
			writeLine(result, " "); // J405
			writeLine(result, " "); // J406
			writeLine(result, " "); // J407
			writeLine(result, " "); // J408
			writeLine(result, " "); // J409
			writeLine(result, " "); // J410
			writeLine(result, " "); // J411
			writeLine(result, " "); // J412
			writeLine(result, " "); // J413
			writeLine(result, " "); // J414
			writeLine(result, " "); // J415
			writeLine(result, " "); // J416
			writeLine(result, " "); // J417
			writeLine(result, " "); // J418
			writeLine(result, " "); // J419
			writeLine(result, " "); // J420
			writeLine(result, " "); // J421
			writeLine(result, " "); // J422
			writeLine(result, " "); // J423
			writeLine(result, " "); // J424
			writeLine(result, " "); // J425
			writeLine(result, " "); // J426
			writeLine(result, " "); // J427
			writeLine(result, " "); // J428
			writeLine(result, " "); // J429
			writeLine(result, " "); // J430
			writeLine(result, " "); // J431
			writeLine(result, " "); // J432
			writeLine(result, " "); // J433
			writeLine(result, " "); // J434
			writeLine(result, " "); // J435
			writeLine(result, " "); // J436
			writeLine(result, " "); // J437
			writeLine(result, " "); // J438
			writeLine(result, " "); // J439
			writeLine(result, " "); // J440
			writeLine(result, " "); // J441
			writeLine(result, " "); // J442
			writeLine(result, " "); // J443
			writeLine(result, " "); // J444
			writeLine(result, " "); // J445
			writeLine(result, " "); // J446
			writeLine(result, " "); // J447
			writeLine(result, " "); // J448
			writeLine(result, " "); // J449
			writeLine(result, " "); // J450
			writeLine(result, " "); // J451
			writeLine(result, " "); // J452
			writeLine(result, " "); // J453
			writeLine(result, " "); // J454
			writeLine(result, " "); // J455
			writeLine(result, " "); // J456
			writeLine(result, " "); // J457
			writeLine(result, " "); // J458
			writeLine(result, " "); // J459
			// J				K			L		M		N		O		P		Q		R		S		T		U		V		W
			writeLine(result, " "); // J460
			writeLine(result, " "); // J461
			writeLine(result, " "); // J462
			writeLine(result, " "); // J463
			writeLine(result, " "); // J464
			writeLine(result, " "); // J465
			writeLine(result, " "); // J466
			writeLine(result, " "); // J467
			writeLine(result, " "); // J468
			writeLine(result, " "); // J469
			writeLine(result, " "); // J470
			writeLine(result, " "); // J471
			writeLine(result, " "); // J472
			writeLine(result, " "); // J473
			writeLine(result, " "); // J474
			writeLine(result, " "); // J475
			writeLine(result, " "); // J476
			writeLine(result, " "); // J477
			writeLine(result, " "); // J478
			writeLine(result, " "); // J479
			writeLine(result, " "); // J480
			writeLine(result, " "); // J481
			writeLine(result, " "); // J482
			writeLine(result, " "); // J483
			writeLine(result, " "); // J484
			writeLine(result, " "); // J485
			writeLine(result, " "); // J486
			writeLine(result, " "); // J487
			writeLine(result, " "); // J488
			writeLine(result, " "); // J489
			writeLine(result, " "); // J490
			writeLine(result, " "); // J491
			writeLine(result, " "); // J492
			writeLine(result, " "); // J493
			writeLine(result, " "); // J494
			writeLine(result, " "); // J495
			writeLine(result, " "); // J496
			writeLine(result, " "); // J497
			writeLine(result, " "); // J498
			writeLine(result, " "); // J499
			writeLine(result, " "); // J500
			writeLine(result, " "); // J501
			writeLine(result, " "); // J502
			writeLine(result, " "); // J503
			writeLine(result, " "); // J504
			writeLine(result, " "); // J505
			writeLine(result, " "); // J506
			writeLine(result, " "); // J507
			writeLine(result, " "); // J508
			writeLine(result, " "); // J509
			writeLine(result, " "); // J510
			writeLine(result, " "); // J511
			writeLine(result, " "); // J512
			writeLine(result, " "); // J513
			writeLine(result, " "); // J514
			writeLine(result, " "); // J515
			writeLine(result, " "); // J516
			writeLine(result, " "); // J517
			writeLine(result, " "); // J518
			writeLine(result, " "); // J519
			// J				K			L		M		N		O		P		Q		R		S		T		U		V		W
			writeLine(result, " "); // J520
			writeLine(result, " "); // J521
			writeLine(result, " "); // J522
			writeLine(result, " "); // J523
			writeLine(result, " "); // J524
			writeLine(result, " "); // J525
			writeLine(result, " "); // J526
			writeLine(result, " "); // J527
			writeLine(result, " "); // J528
			writeLine(result, " "); // J529
			writeLine(result, " "); // J530
			writeLine(result, " "); // J531
			writeLine(result, " "); // J532
			writeLine(result, " "); // J533
			writeLine(result, " "); // J534
			writeLine(result, " "); // J535
			writeLine(result, " "); // J536
			writeLine(result, " "); // J537
			writeLine(result, " "); // J538
			writeLine(result, " "); // J539
			writeLine(result, " "); // J540
			writeLine(result, " "); // J541
			writeLine(result, " "); // J542
			writeLine(result, " "); // J543
			writeLine(result, " "); // J544
			writeLine(result, " "); // J545
			writeLine(result, " "); // J546
			writeLine(result, " "); // J547
			writeLine(result, " "); // J548
			writeLine(result, " "); // J549
			writeLine(result, " "); // J550
			writeLine(result, " "); // J551
			writeLine(result, " "); // J552
			writeLine(result, " "); // J553
			writeLine(result, " "); // J554
			writeLine(result, " "); // J555
			writeLine(result, " "); // J556
			writeLine(result, " "); // J557
			writeLine(result, " "); // J558
			writeLine(result, " "); // J559
			writeLine(result, " "); // J560
			writeLine(result, " "); // J561
			writeLine(result, " "); // J562
			// The final field is empty, so the file ends with a blank line followed by a line
			// break.
			writeLine(result, ""); // J563

			return result.ToString();
		}

		/// <summary>
		/// Appending a null string adds nothing to a StringBuilder, so a null field becomes an
		/// empty line and later fields keep their positions.
		/// </summary>
		private static void writeLine(StringBuilder result, string value)
		{
			// Every value is written as one line with no length check, so a value containing a
			// line break would push later fields down.
			result.Append(value);
			result.Append(Environment.NewLine);
		}

		/// <summary>
		/// Writes "City, State Zip". For example, Austin, TX and 78701 give "Austin, TX 78701".
		/// Null parts leave their separators, so a missing zip still ends with a space.
		/// </summary>
		private static string AddressCityLine (Address address)
		{
			return string.Format("{0}, {1} {2}", address.City, address.State, address.ZipCode);
		}

		/// <summary>
		/// Returns a new provider on every read, so no converter state is shared between calls.
		/// </summary>
		static UnitConverterProvider unitConv
		{
			get { return new UnitConverterProvider(); }
		}
	}
}
