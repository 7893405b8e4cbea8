// The example host in Debian's Chromium: each job seen through the page.
import { test } from 'node:test';
import assert from 'node:assert/strict';
import { spawn } from 'node:child_process';
import { chromium } from 'playwright-core';

const url = 'http://127.0.0.1:5099';

test('the example calendar works in Chromium', async () => {
    const app = spawn('dotnet', ['run', '--project', 'example', '--urls', url], { detached: true, stdio: 'ignore' });
    let browser;
    try {
        for (let i = 0; ; i++) {
            try {
                if ((await fetch(url)).ok) break;
            } catch { }
            assert.equal(app.exitCode, null, 'the example exited');
            assert.ok(i < 360, 'the example did not start within 3 minutes');
            await new Promise(resolve => setTimeout(resolve, 500));
        }
        browser = await chromium.launch({
            executablePath: '/usr/bin/chromium',
            args: ['--no-sandbox', '--disable-gpu', '--disable-quic', '--no-first-run', '--disable-background-networking', '--disable-component-update', '--disable-sync'],
        });
        const page = await browser.newPage({ viewport: { width: 1280, height: 1400 } });
        await page.goto(url);
        const logged = text => page.locator('#log li', { hasText: text }).waitFor();

        const meeting = page.locator('.fc-event', { hasText: 'Meeting' });
        await meeting.hover();
        await page.mouse.move(5, 5);
        await logged('leave: Meeting');
        assert.deepEqual(await page.locator('#log li').allTextContents(), ['enter: Meeting', 'leave: Meeting']);
        await meeting.click();
        await logged('click: Meeting');

        const current = await page.locator('#current').textContent();
        await page.click('#next');
        await page.waitForFunction(before => document.querySelector('#current').textContent !== before, current);

        await page.selectOption('#view', 'ResourceTimelineDay');
        await page.click('#resources');
        await page.locator('.fc-datagrid-cell', { hasText: 'Room B' }).waitFor();

        await page.fill('#title', 'Added here');
        await page.click('#add');
        await page.selectOption('#view', 'DayGridMonth');
        await page.click('#today');
        await page.locator('.fc-event', { hasText: 'Added here' }).waitFor();
    } finally {
        await browser?.close();
        if (app.exitCode === null) process.kill(-app.pid);
    }
});
