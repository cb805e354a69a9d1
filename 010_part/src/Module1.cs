internal partial class Module1
{
    /// <summary>
    /// Translates a 32-bit status code into a short number by exact lookup. Each listed input
    /// returns its own fixed value, 0 returns 0, and any other input returns 300, including
    /// positive values and unlisted negatives. It reads no fields and changes no state, so calls in
    /// any order, or from several threads, give the same result for the same input. Every returned
    /// value is 0 or lies between 300 and 651, which fits easily in a short.
    /// </summary>
    internal static short MapHresult(int merr)
    {
        // r is declared without a value. C# allows the return below only because every case and
        // the default assign r before break. Deleting the default, or adding a case that breaks
        // without setting r, would stop the method from compiling.
        short r;
        // Matching is by exact equality on int constants, so the written order of the cases does
        // not change which one wins. C# rejects a repeated case label, so each input maps to
        // exactly one output. Labels are kept in ascending numeric order with blank lines between
        // runs, and keeping new entries in that order makes it easy to see whether a value is
        // already present.
        switch (merr)
        {
            // Outputs do not follow from inputs by any offset. The first four labels step by 48, 1
            // and 93, while their results go 337, 338, 339, 336. Each value must be looked up
            // rather than computed, which is why the mapping is a table.
            case -2147352318: r = 337; break;
            case -2147352270: r = 338; break;
            case -2147352269: r = 339; break;
            case -2147352176: r = 336; break;
            case -2147286783: r = 441; break;

            // Neighbouring inputs can land far apart: -2147286783 gives 441, -2147286782 gives 447
            // and -2147286781 gives 442. Changing one entry therefore says nothing about the
            // entries next to it.
            case -2147286782: r = 447; break;
            case -2147286781: r = 442; break;
            case -2147286718: r = 449; break;
            case -2147286717: r = 340; break;
            case -2147286712: r = 443; break;
            case -2147286640: r = 445; break;
            case -2147286639: r = 341; break;
            case -2147286636: r = 446; break;
            case -2147286632: r = 444; break;
            case -2147286629: r = 342; break;
            case -2147286624: r = 448; break;
            case -2147286622: r = 343; break;
            case -2147286619: r = 450; break;
            case -2147286616: r = 344; break;
            case -2147286527: r = 484; break;

            // Results can jump and come back. -2147286527 gives 484, the next label -2147286526
            // gives 493, and then -2147286462 returns to 485.
            case -2147286526: r = 493; break;
            case -2147286462: r = 485; break;
            case -2147286461: r = 486; break;
            case -2147286457: r = 487; break;
            case -2147286456: r = 488; break;
            case -2147286454: r = 489; break;
            case -2147286383: r = 490; break;
            case -2147286376: r = 491; break;
            case -2147286373: r = 492; break;
            case -2147286367: r = 497; break;
            case -2147286366: r = 495; break;
            case -2147286361: r = 494; break;
            case -2147286360: r = 496; break;
            case -2147286271: r = 498; break;

            // Three close inputs, -2147286270, -2147286268 and -2147286266, return 509, 507 and
            // 508. Inputs lying between them, such as -2147286269, match no case and fall through
            // to the default 300.
            case -2147286270: r = 509; break;
            case -2147286268: r = 507; break;
            case -2147286266: r = 508; break;
            case -2147286206: r = 499; break;
            case -2147286205: r = 500; break;
            case -2147286201: r = 501; break;
            case -2147286200: r = 502; break;
            case -2147286198: r = 503; break;
            case -2147286127: r = 504; break;
            case -2147286120: r = 505; break;
            case -2147286117: r = 506; break;
            case -2147286111: r = 513; break;
            case -2147286110: r = 511; break;
            case -2147286105: r = 510; break;
            case -2147286104: r = 512; break;
            case -2147286015: r = 453; break;

            // The run from -2147286015 to -2147285848 hands out results between 451 and 483 in
            // scattered order. A label's position in this list says nothing about its result, so
            // check the table itself before assuming a value.
            case -2147286014: r = 475; break;
            case -2147286013: r = 452; break;
            case -2147286012: r = 457; break;
            case -2147286011: r = 465; break;
            case -2147286010: r = 482; break;
            case -2147285950: r = 460; break;
            case -2147285949: r = 454; break;
            case -2147285946: r = 461; break;
            case -2147285945: r = 451; break;
            case -2147285944: r = 455; break;
            case -2147285943: r = 466; break;
            case -2147285942: r = 464; break;
            case -2147285940: r = 467; break;
            case -2147285939: r = 470; break;
            case -2147285872: r = 468; break;
            case -2147285871: r = 458; break;
            case -2147285868: r = 462; break;
            case -2147285867: r = 463; break;
            case -2147285864: r = 456; break;
            case -2147285861: r = 459; break;
            case -2147285859: r = 471; break;
            case -2147285858: r = 472; break;
            case -2147285856: r = 483; break;
            case -2147285855: r = 479; break;
            case -2147285854: r = 477; break;
            case -2147285853: r = 474; break;
            case -2147285852: r = 473; break;
            case -2147285851: r = 480; break;
            case -2147285850: r = 481; break;
            case -2147285849: r = 476; break;
            case -2147285848: r = 478; break;
            // These four labels return 516, 517, 514 and 515, so even a short run is not ordered
            // by result.
            case -2147285437: r = 516; break;
            case -2147285432: r = 517; break;
            case -2147285359: r = 514; break;
            case -2147285349: r = 515; break;

            case -2147285342: r = 519; break;
            case -2147285336: r = 520; break;
            case -2147285247: r = 521; break;
            case -2147285100: r = 522; break;
            case -2147284479: r = 530; break;

            case -2147284478: r = 539; break;
            case -2147284477: r = 523; break;
            case -2147284476: r = 534; break;
            case -2147284475: r = 529; break;
            case -2147284474: r = 538; break;
            case -2147284473: r = 531; break;
            case -2147284472: r = 540; break;
            case -2147284413: r = 524; break;
            case -2147284408: r = 528; break;
            case -2147284407: r = 527; break;
            case -2147284335: r = 526; break;
            case -2147284331: r = 532; break;
            case -2147284328: r = 525; break;
            case -2147284318: r = 536; break;
            case -2147284314: r = 541; break;
            case -2147284313: r = 535; break;
            case -2147284311: r = 537; break;
            case -2147284223: r = 548; break;

            case -2147284222: r = 554; break;
            case -2147284221: r = 547; break;
            case -2147284220: r = 553; break;
            case -2147284219: r = 549; break;
            case -2147284218: r = 555; break;
            case -2147284157: r = 542; break;
            case -2147284152: r = 546; break;
            case -2147284151: r = 545; break;
            case -2147284079: r = 544; break;
            case -2147284072: r = 543; break;
            case -2147284062: r = 551; break;
            case -2147284057: r = 550; break;
            case -2147284055: r = 552; break;
            // Results fall back to the 400s here even though inputs keep rising. The ascending
            // order of the labels follows the input only, never the result.
            case -2147221104: r = 400; break;

            case -2147221103: r = 401; break;
            case -2147221102: r = 402; break;
            case -2147221098: r = 403; break;
            case -2147221097: r = 404; break;
            case -2147221094: r = 410; break;
            case -2147221091: r = 405; break;
            case -2147221089: r = 406; break;
            case -2147221088: r = 407; break;
            case -2147221087: r = 408; break;
            case -2147221085: r = 409; break;
            case -2147220915: r = 419; break;
            case -2147220848: r = 411; break;

            case -2147220847: r = 412; break;
            case -2147220846: r = 413; break;
            case -2147220842: r = 414; break;
            case -2147220841: r = 415; break;
            case -2147220838: r = 424; break;
            case -2147220837: r = 416; break;
            case -2147220834: r = 417; break;
            case -2147220832: r = 418; break;
            case -2147220830: r = 420; break;
            case -2147220829: r = 423; break;
            case -2147220828: r = 421; break;
            case -2147220827: r = 422; break;
            case -2147220826: r = 425; break;
            case -2147220825: r = 426; break;
            case -2147220824: r = 428; break;
            case -2147220823: r = 427; break;
            case -2147220479: r = 431; break;

            case -2147220478: r = 430; break;
            case -2147220336: r = 432; break;
            case -2147220335: r = 433; break;
            case -2147220334: r = 434; break;
            case -2147220329: r = 435; break;
            case -2147220325: r = 436; break;
            case -2147220323: r = 437; break;
            case -2147220321: r = 438; break;
            case -2147220320: r = 439; break;
            case -2147220223: r = 429; break;

            case -2147218525: r = 440; break;
            // -2147217264 to -2147217261 map to 385 through 388 in step. -2147217259 has no case,
            // however, so it returns 300, and the next label, -2147217258, gives 390.
            case -2147217264: r = 385; break;
            case -2147217263: r = 386; break;
            case -2147217262: r = 387; break;
            case -2147217261: r = 388; break;
            case -2147217260: r = 389; break;
            case -2147217258: r = 390; break;
            case -2147217257: r = 391; break;
            // Eight consecutive inputs, -2147217008 to -2147217001, map one for one to 392 through
            // 399. An offset would work inside this run, but not across runs.
            case -2147217008: r = 392; break;

            case -2147217007: r = 393; break;
            case -2147217006: r = 394; break;
            case -2147217005: r = 395; break;
            case -2147217004: r = 396; break;
            case -2147217003: r = 397; break;
            case -2147217002: r = 398; break;
            case -2147217001: r = 399; break;
            // -2147153520 gives 383 and -2147153519 gives 384. Their results sit just below the
            // 385 run above, even though their inputs are much lower.
            case -2147153520: r = 383; break;

            case -2147153519: r = 384; break;
            // From here to -2147151723, results between 345 and 382 are spread out of order. For
            // example, -2147152895 gives 362 but -2147152894 gives 357.
            case -2147152895: r = 362; break;
            case -2147152894: r = 357; break;
            case -2147152893: r = 358; break;
            case -2147152752: r = 359; break;
            case -2147152749: r = 360; break;
            case -2147152748: r = 361; break;

            case -2147152639: r = 350; break;
            case -2147152638: r = 346; break;
            case -2147152637: r = 347; break;
            case -2147152496: r = 345; break;
            case -2147152493: r = 348; break;
            case -2147152492: r = 349; break;
            // Inside this run, -2147151871 gives 371 and -2147151868 gives 363. Nearby gaps such
            // as -2147151864 have no case and fall to the default.
            case -2147151871: r = 371; break;

            case -2147151870: r = 370; break;
            case -2147151869: r = 372; break;
            case -2147151868: r = 363; break;
            case -2147151867: r = 364; break;
            case -2147151866: r = 374; break;
            case -2147151865: r = 365; break;
            case -2147151862: r = 375; break;
            case -2147151859: r = 376; break;
            case -2147151858: r = 380; break;
            case -2147151857: r = 381; break;
            case -2147151805: r = 369; break;
            case -2147151799: r = 378; break;
            case -2147151798: r = 382; break;
            case -2147151797: r = 379; break;
            case -2147151728: r = 366; break;
            case -2147151727: r = 377; break;
            case -2147151724: r = 367; break;
            case -2147151723: r = 368; break;
            case -2147147263: r = 351; break;

            case -2147147262: r = 352; break;
            case -2147147261: r = 353; break;
            case -2147147120: r = 354; break;
            case -2147147117: r = 355; break;
            case -2147147116: r = 356; break;
            // -2147090431 gives 570, and the labels after it give 571 through 578 in input order.
            // The skipped inputs between them return 300.
            case -2147090431: r = 570; break;
            case -2147090288: r = 571; break;

            case -2147090287: r = 572; break;
            case -2147090286: r = 573; break;
            case -2147090281: r = 574; break;
            case -2147090278: r = 575; break;
            case -2147090275: r = 576; break;
            case -2147090273: r = 577; break;
            case -2147090272: r = 578; break;
            // From here to -2147020901, results mostly climb with the input from 579 to 649, but
            // not strictly. -2147022519 gives 626 between 620 and 621, -2147022436 gives 649, and
            // -2147020912 and -2147020908 give 647 and 646.
            case -2147024576: r = 579; break;

            case -2147024574: r = 580; break;
            case -2147024569: r = 581; break;
            case -2147024568: r = 582; break;
            case -2147024567: r = 583; break;
            case -2147024566: r = 584; break;
            case -2147024494: r = 585; break;
            case -2147024487: r = 586; break;
            case -2147024481: r = 587; break;

            case -2147024464: r = 588; break;
            case -2147024240: r = 590; break;
            case -2147024064: r = 591; break;
            case -2147024057: r = 592; break;
            case -2147024056: r = 593; break;
            case -2147024055: r = 594; break;
            case -2147023982: r = 595; break;

            case -2147023981: r = 596; break;
            case -2147023975: r = 597; break;
            case -2147023973: r = 598; break;
            case -2147023728: r = 599; break;
            case -2147023724: r = 600; break;
            case -2147023543: r = 601; break;
            case -2147023472: r = 602; break;
            case -2147023467: r = 603; break;
            case -2147023040: r = 604; break;
            case -2147023038: r = 605; break;
            case -2147023033: r = 606; break;

            case -2147023032: r = 607; break;
            case -2147023031: r = 608; break;
            case -2147023030: r = 609; break;
            case -2147022958: r = 610; break;
            case -2147022949: r = 611; break;
            case -2147022782: r = 613; break;

            case -2147022781: r = 614; break;
            case -2147022776: r = 615; break;
            case -2147022775: r = 616; break;
            case -2147022702: r = 617; break;
            case -2147022695: r = 618; break;

            case -2147022693: r = 619; break;
            case -2147022524: r = 620; break;
            case -2147022519: r = 626; break;
            case -2147022448: r = 621; break;

            case -2147022444: r = 622; break;
            case -2147022443: r = 623; break;
            case -2147022442: r = 624; break;
            case -2147022441: r = 625; break;
            case -2147022436: r = 649; break;
            case -2147022272: r = 627; break;
            case -2147022265: r = 628; break;
            case -2147022264: r = 629; break;
            case -2147022263: r = 630; break;
            case -2147022191: r = 631; break;
            case -2147022190: r = 632; break;
            case -2147022183: r = 633; break;

            case -2147022181: r = 634; break;
            case -2147021936: r = 635; break;
            case -2147021935: r = 636; break;
            case -2147021930: r = 637; break;
            case -2147021424: r = 638; break;

            case -2147021240: r = 639; break;
            case -2147021239: r = 640; break;
            case -2147021164: r = 641; break;
            case -2147021159: r = 642; break;
            case -2147021157: r = 643; break;

            case -2147020984: r = 644; break;
            case -2147020983: r = 645; break;
            case -2147020912: r = 647; break;
            case -2147020908: r = 646; break;
            case -2147020901: r = 648; break;

            // No case assigns 300, so the default is the only way to get it. -2136997624, missing
            // between -2136997625 and -2136997623, is one such input.
            case -2136997631: r = 301; break;
            case -2136997628: r = 302; break;
            case -2136997627: r = 303; break;
            case -2136997626: r = 304; break;
            case -2136997625: r = 305; break;
            case -2136997623: r = 306; break;
            case -2136997622: r = 307; break;
            case -2136997621: r = 308; break;
            case -2136997620: r = 309; break;
            case -2135949055: r = 310; break;

            case -2135949054: r = 311; break;
            // -2135948799 to -2135948784 map in step to 312 through 327. For example, -2135948790
            // is 9 above -2135948799 and returns 312 + 9 = 321.
            case -2135948799: r = 312; break;
            case -2135948798: r = 313; break;
            case -2135948797: r = 314; break;
            case -2135948796: r = 315; break;
            case -2135948795: r = 316; break;
            case -2135948794: r = 317; break;
            case -2135948793: r = 318; break;
            case -2135948792: r = 319; break;
            case -2135948791: r = 320; break;
            case -2135948790: r = 321; break;
            case -2135948789: r = 322; break;
            case -2135948788: r = 323; break;
            case -2135948787: r = 324; break;
            case -2135948786: r = 325; break;
            case -2135948785: r = 326; break;
            case -2135948784: r = 327; break;
            case -2135948543: r = 328; break;

            case -2135948542: r = 329; break;
            case -2135948541: r = 330; break;
            case -2135948540: r = 331; break;
            case -2135948539: r = 332; break;
            case -2135948287: r = 333; break;
            case -2135948286: r = 334; break;
            case -2135948031: r = 335; break;
            // Both inputs and results rise together from 556 to 569, but the inputs have gaps.
            // -2113798141, for example, has no case and returns 300.
            case -2113798143: r = 556; break;

            case -2113798142: r = 557; break;
            case -2113798140: r = 558; break;
            case -2113798138: r = 559; break;
            case -2113798137: r = 560; break;
            case -2113798134: r = 561; break;
            case -2113798133: r = 562; break;
            case -2113798124: r = 563; break;
            case -2113798123: r = 564; break;
            case -2113798122: r = 565; break;
            case -2113798121: r = 566; break;
            case -2113798120: r = 567; break;
            case -2113798094: r = 568; break;
            case -2113798093: r = 569; break;
            // -268435201 is the only label between -2113798093 and -1. Every other value in that
            // wide band returns 300.
            case -268435201: r = 650; break;

            // -1 returns 651, the largest result in the table.
            case -1: r = 651; break;
            // Zero is the only input mapped to itself and the only path that returns 0. A caller
            // can therefore test the result against 0 exactly as it would test the input.
            case 0: r = 0; break;
            // Any unlisted input, positive or negative, returns 300. Because no case assigns 300,
            // a result of 300 tells a caller only that the input was not found in the table.
            default: r = 300; break;
        }
        return r;
    }
}
